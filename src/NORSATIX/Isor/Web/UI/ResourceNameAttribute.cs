/*
 * Marks an assembly, at most once, with a single settable name string.
 */
using System;

namespace NORSATIX.Isor.Web.UI
{
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false, Inherited = false)]
   public class ResourceNameAttribute : Attribute {
      public ResourceNameAttribute(String name) { Name = name; }
		public String Name { get; set; }
	}
}
