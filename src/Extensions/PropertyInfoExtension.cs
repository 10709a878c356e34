/*
 * Reflection helpers for reading attributes and property values. GetAttributes and IsMarkedWith
 * include inherited attributes, while GetAttribute looks only at the member itself and requires
 * the attribute to be present. GetTableName builds on GetAttribute to read the Name of a
 * TableAttribute.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace MELDADEX.Store.Core.EntityFramework.Extensions
{
    public static class PropertyInfoExtension
    {
        public static IEnumerable<T> GetAttributes<T>(this PropertyInfo propertyInfo) where T : Attribute
        {
            return propertyInfo.GetCustomAttributes(typeof(T), true).Cast<T>();
        }

        public static bool IsMarkedWith<T>(this PropertyInfo propertyInfo) where T : Attribute
        {
            return GetAttributes<T>(propertyInfo).Any();
        }

        public static T GetAttribute<T>(this MemberInfo member) where T : Attribute
        {
            // SingleOrDefault throws InvalidOperationException if the attribute is applied more
            // than once; if it is absent, the null result leads to the ArgumentException below.
            var attribute = member.GetCustomAttributes(typeof(T), false)
               .SingleOrDefault() as T;

            if (attribute == null)
            {
                throw new ArgumentException(
                   string.Format(CultureInfo.InvariantCulture,
                      "The {0} attribute must be defined on member {1}",
                      typeof(T).Name,
                      member.Name));
            }

            return attribute;
        }


        public static string GetTableName(this MemberInfo member)
        {
            return GetAttribute<TableAttribute>(member).Name;
        }

        public static object GetPropValue<TModel>(this TModel model, string propName)
        {
            // Uses the runtime type rather than TModel, so properties declared on a derived type
            // are found. An unknown propName makes GetProperty return null, and the GetValue call
            // then throws NullReferenceException.
            return model.GetType().GetProperty(propName).GetValue(model, null);
        }
    }
}
