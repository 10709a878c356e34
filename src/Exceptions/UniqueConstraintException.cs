/*
 * Exception whose constructors, apart from the plain-message one, build "Already existed value
 * [value] on [name]." with the value placed first, the reverse of their argument order.
 */
using System;

namespace MELDADEX.Store.Core.EntityFramework.Exceptions
{
    public class UniqueConstraintException : Exception
    {
        public UniqueConstraintException(string message)
            : base(message)
        {
        }

        public UniqueConstraintException(string objectName, string value)
            : base("Already existed value [" + value + "] on [" + objectName + "].")
        {
        }

        /// <summary>
        /// For example, objectName "Code" and value 5 give "Already existed value [5] on [Code]."
        /// </summary>
        public UniqueConstraintException(string objectName, short value)
            : base(String.Format("Already existed value [{0}] on [{1}].", value, objectName))
        {
        }

        public UniqueConstraintException(string objectName, object value)
            : base(String.Format("Already existed value [{0}] on [{1}].", value, objectName))
        {
        }
    }
}
