using System;
using System.Collections.Generic;
using System.Linq;
using MELDADEX.Store.Core.EntityFramework.Models;
using System.Xml;

namespace MELDADEX.Store.Core.EntityFramework.Services
{
    /// <summary>
    /// Provides a service layer for all extended entities that support extended properties.
    /// </summary>
    public class BaseService<T> : BaseService where T : IExtendableModel
    {
        /// <summary>
        /// Initializes a new instance of the BaseService class.
        /// </summary>
        public BaseService() {}
        /// <summary>
        /// Initializes a new instance of the BaseService class.
        /// </summary>
        public BaseService(string connectionString) : base(connectionString) { }

        /// <summary>
        /// Retrieve an extended data and add it to the model extended property, for example: 
        /// Add password to a model CustomerModel.
        /// </summary>
        /// <param name="model">Model type is IExtendable</param>
        protected virtual void GetExtModel(T model){}

        /// <summary>
        /// Load extended properties from the model.
        /// </summary>
        /// <param name="xml">The source xml.</param>
        /// <returns>Return the dictionary contained list of the properties.</returns>
        protected virtual Dictionary<string, string> LoadExtendedProperties(string xml)
        {
            // The same dictionary is returned on failure. Null or malformed XML gives an empty
            // result, while an error partway through keeps the entries read so far.
            var result = new Dictionary<string, string>();
            try
            {
                var doc = new XmlDocument();
                // With no resolver, external DTDs and entities are not fetched while loading.
                doc.XmlResolver = null;
                doc.LoadXml(xml);
                // Only direct children of the ExtendedProperties root are read. Element names are
                // ignored, and the Name attribute is the key.
                var nodeList = doc.SelectNodes(@"/ExtendedProperties/*");
                foreach (XmlNode node in nodeList)
                {
                    string name = node.Attributes["Name"].Value;
                    // A repeated Name keeps the last value. For example, two children with
                    // Name="a" and texts 1 and 2 give a = "2".
                    result[name] = node.InnerText;
                }
                return result;
            }
            catch (Exception) { return result; }
        }
    }
}
