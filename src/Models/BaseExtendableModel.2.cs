using System.Collections.Generic;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    /// <summary>
    /// Base for models that keep extra string values by key, alongside their mapped columns.
    /// </summary>
    public abstract class BaseExtendableModel : CommonModel, IExtendableModel
    {
        //ExtendedPropertyCollection was originally an IDictionary
        //However, json conversion/deserialization seems to really hate IDictionary
        //It will blow up for some reason.
        //That's why it's just a Dictionary (json and web-api/xml love this), EF is OK with it too.
        public Dictionary<string, string> ExtendedPropertyCollection { get; set; }

        public bool HasExtendedProperty
        {
            // This is false both when the collection is null and when it is empty, so callers need
            // no separate null check.
            get { return ExtendedPropertyCollection != null && ExtendedPropertyCollection.Count > 0; }
        }

        /// <summary>
        /// Returns an empty string when the collection or the key is missing, so an absent key
        /// reads the same as a stored empty value. A key stored with a null value still returns
        /// null.
        /// </summary>
        public string GetExtendedProperty(string property)
        {
            if (ExtendedPropertyCollection == null || !ExtendedPropertyCollection.ContainsKey(property))
            {
                return string.Empty;
            }

            return ExtendedPropertyCollection[property];
        }


        /// <summary>
        /// Creates the collection on first use. An existing key is overwritten, so the last value
        /// set wins.
        /// </summary>
        public void SetExtendedProperty(string property, string value)
        {
            if (ExtendedPropertyCollection == null)
            {
                ExtendedPropertyCollection = new Dictionary<string, string>();
            }

            if (!ExtendedPropertyCollection.ContainsKey(property))
            {
                ExtendedPropertyCollection.Add(property, value);
            }
            else
            {
                ExtendedPropertyCollection[property] = value;
            }
        }
    }
}
