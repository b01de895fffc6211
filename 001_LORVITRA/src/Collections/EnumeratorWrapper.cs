using System;
using System.Collections;

namespace LORVITRA.Collections
{
	/// <summary>
	/// Makes an enumerator usable in foreach. Every GetEnumerator call returns the same wrapped
	/// enumerator, so all enumerations share its position.
	/// </summary>
	public class EnumeratorWrapper : IEnumerable
	{
		private IEnumerator _Enumerator;

		public EnumeratorWrapper(IEnumerator enumerator)
		{
			if (null == enumerator)
			{
				throw new ArgumentNullException("enumerator");
			}

			_Enumerator = enumerator;
		}

		public IEnumerator GetEnumerator()
		{
			return _Enumerator;
		}
	}
}
