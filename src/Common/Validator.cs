/*
 * Checks an entity's public instance properties against their ValidationAttribute annotations and
 * adds an Error to a NotificationCollection for each failed check. The static constructor runs
 * once per TEntity type and sets up a query yielding one PropertyValidator per annotated property.
 * Validate walks that query, and each PropertyValidator reads its property's value and tests every
 * attribute on it.
 */
using MELDADEX.Store.Core.EntityFramework.Extensions;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;

namespace MELDADEX.Store.Core.EntityFramework.Common
{
	public class Validator<TEntity>
	{
		private static readonly IEnumerable<PropertyValidator> _validators;

		static Validator()
		{
			// GetProperties runs once here, but Where and Select are deferred, so every Validate
			// call re-filters the properties and builds fresh PropertyValidator instances.
			_validators = typeof(TEntity)
				.GetProperties(BindingFlags.Public | BindingFlags.Instance)
				.Where(property => property.IsMarkedWith<ValidationAttribute>())
				.Select(property => new PropertyValidator(property));
		}

		public void Validate(TEntity entity, NotificationCollection notifications)
		{
			_validators.Each(
				entry => entry.Validate(entity, notifications));
		}

		private class PropertyValidator
		{
			readonly PropertyInfo _property;
			readonly string _propertyDisplayName;
			readonly IEnumerable<ValidationAttribute> _propertyValidators;

			public PropertyValidator(PropertyInfo property)
			{
				_property = property;
				_propertyDisplayName = GetDisplayName(_property);
				_propertyValidators = GetValidators(_property);
			}

			public void Validate(TEntity entity, NotificationCollection notifications)
			{
				var value = _property.GetValue(entity);

				foreach (var propertyValidator in _propertyValidators)
					if (propertyValidator is RequiredAttribute || !value.IsNullOrEmpty())
						if (!propertyValidator.IsValid(value))
						{
							// The message uses the display name, while the Error is keyed by the
							// real name: a UnitPrice property marked DisplayName("Unit price")
							// reports "Unit price" in its text under the key UnitPrice.
							var erroMessage = propertyValidator.FormatErrorMessage(_propertyDisplayName);
							notifications.Add(new Error(_property.Name, erroMessage));
						}
			}

			static string GetDisplayName(PropertyInfo property)
			{
				return property.IsMarkedWith<DisplayNameAttribute>() ?
					property.GetAttribute<DisplayNameAttribute>().DisplayName :
					property.Name;
			}

			IEnumerable<ValidationAttribute> GetValidators(PropertyInfo property)
			{
				return property.GetAttributes<ValidationAttribute>();
			}
		}
	}
}
