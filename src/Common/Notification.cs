/*
 * Base type for validation messages. It stores a message and an optional property name, both
 * defaulting to empty. ToString returns the message, and an implicit conversion lets a
 * notification be used wherever a string is expected.
 */
namespace MELDADEX.Store.Core.EntityFramework.Common
{
    public abstract class Notification
    {
        private readonly string _message;

        protected Notification()
            : this(string.Empty, string.Empty)
        { }

        protected Notification(string message)
            : this(string.Empty, message)
        {
        }

        protected Notification(string propertyName, string message)
        {
            _message = message;
            PropertyName = propertyName;
        }

        public string PropertyName { get; protected set; }

        public override string ToString()
        {
            return _message;
        }

        /// <summary>
        /// Converting a null notification throws NullReferenceException, because ToString is called
        /// on it.
        /// </summary>
        public static implicit operator string(Notification notification)
        {
            return notification.ToString();
        }
    }
}
