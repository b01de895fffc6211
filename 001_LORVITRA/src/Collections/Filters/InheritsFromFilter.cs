/*
 * Matches values whose runtime type is the given type or can be assigned to it, such as subclasses
 * or implementers of an interface.
 */
using System;

namespace LORVITRA.Collections.Filters
{
	public class InheritsFromFilter : CollectionFilter
	{
		private Type	_Type;
		
		public InheritsFromFilter(Type type)
			:	base()
		{
			if (null == type)
			{
				throw new ArgumentNullException("type");
			}
			
			_Type = type;
		}
		
		public override bool Match(object value)
		{
			return _Type.IsAssignableFrom(value.GetType());
		}
	}
}
