/*
 * Runs a Validator over a model once, at construction, and exposes the resulting notifications
 * through query members. The constructor creates the validator and a fresh notification
 * collection, then fills the collection. When model.IsNullOrEmpty() is true, both stay unset, and
 * every member then treats the unset collection as holding no errors. IsValid reports errors by
 * returning false, while IsValidIfNoThrowException throws instead.
 */
using MELDADEX.Store.Core.EntityFramework.Extensions;
using System.Collections.Generic;

namespace MELDADEX.Store.Core.EntityFramework.Common
{
    public class ModelStateValidation<TModel> where TModel : new()
    {    
        private Validator<TModel> _validator;
        private NotificationCollection _notifications;

        /// <summary>
        /// With this constructor nothing is validated: IsValid is true, ErrorCount is 0 and
        /// GetNotificationsBy returns null.
        /// </summary>
        public ModelStateValidation() { }

        public ModelStateValidation(TModel model)
        {
            if (model.IsNullOrEmpty())
            {
                return;
            }

            if (_validator == null)
            {
                _validator = new Validator<TModel>();
            }

            if (_notifications == null)
            {
                _notifications = new NotificationCollection();
            }
            else
            {
                _notifications.Clear();
            }

            if (!model.IsNullOrEmpty())
            {
                _validator.Validate(model, _notifications);                
            }
        }

        public bool IsValidIfNoThrowException
        {
            get
            {
                if (_notifications.IsNullOrEmpty())
                {
                    return true;
                }

                // The exception message is the text from GetErrors, so callers get every error at
                // once rather than only the first.
                if (_notifications.ContainsErrors) throw new System.ArgumentException(GetErrors);

                return true;
            }
        }


        public bool IsValid
        {
            get
            {
                if (_notifications.IsNullOrEmpty())
                {
                    return true;
                }

                if (_notifications.ContainsErrors) return false;

                return true;
            }
        }

        /// <summary>
        /// Counts all notifications, not just Error instances, so it can be nonzero while IsValid
        /// is true.
        /// </summary>
        public int ErrorCount
        {
            get
            {
                if (_notifications.IsNullOrEmpty())
                {
                    return 0;
                }

                return _notifications.Count;
            }
        }


        public string GetErrors
        {
            get
            {
                if (_notifications.IsNullOrEmpty())
                {
                    return "";
                }

                return _notifications.GetErrors();
            }
        }

        /// <summary>
        /// Returns null, not an empty sequence, when there are no notifications, so callers must
        /// check for null before enumerating.
        /// </summary>
        public IEnumerable<Notification> GetNotificationsBy(string propertyName)
        {
            if (_notifications.IsNullOrEmpty())
            {
                return null;
            }

            return _notifications.GetNotificationsBy(propertyName);
        }

        /// <summary>
        /// Leaves the collection in place but empty, after which IsValid reports true again.
        /// </summary>
        public void Clear()
        {
            if (!_notifications.IsNullOrEmpty())
            {
                _notifications.Clear();
            }
        }
    }
}
