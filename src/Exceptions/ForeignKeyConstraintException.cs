/*
 * Exception whose constructors, apart from the plain-message one, build the message "Can't delete
 * this [name(value)] - in use." from an object name and a value of type string, short or object.
 */
using System;

namespace MELDADEX.Store.Core.EntityFramework.Exceptions
{
    /// <summary>
    /// ForeignKeyConstraintException
    /// </summary>
    public class ForeignKeyConstraintException : Exception
    {
        public ForeignKeyConstraintException(string message)
            : base(message)
        {
        }

        public ForeignKeyConstraintException(string objectName, string value)
            : base("Can't delete this [" + objectName + "(" + value + ")] - in use.")
        {
        }

        public ForeignKeyConstraintException(string objectName, short value)
            : base(String.Format("Can't delete this [{0}({1})] - in use.", objectName, value))
        {
        }

        /// <summary>
        /// String.Format writes a null value as empty text, so objectName "Order" with a null value
        /// gives "Can't delete this [Order()] - in use."
        /// </summary>
        public ForeignKeyConstraintException(string objectName, object value)
            : base(String.Format("Can't delete this [{0}({1})] - in use.", objectName, value))
        {
        }
    }
}
