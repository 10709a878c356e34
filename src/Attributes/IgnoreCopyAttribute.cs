/*
 * Attribute whose IgnoreCopy flag the constructor sets true; only subclasses can change it,
 * through the protected setter.
 */
using System;

namespace MELDADEX.Store.Core.EntityFramework.Attributes
{
	public class IgnoreCopyAttribute : Attribute
	{
		public bool IgnoreCopy { get; protected set; }

		public IgnoreCopyAttribute()
		{
			IgnoreCopy = true;
		}
	}
}
