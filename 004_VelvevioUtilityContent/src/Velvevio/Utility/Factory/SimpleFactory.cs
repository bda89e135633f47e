/*
 * Picks a content analyzer from the ending of a file path. Each analyzer is returned as
 * IFactoryObject, so callers handle the three formats through one interface.
 */
using System;

using Velvevio.Utility.Content.Single.Analyze.Daisy.Daisy2;
using Velvevio.Utility.Content.Single.Analyze.Daisy.Daisy3;
using Velvevio.Utility.Content.Single.Analyze.Epub3;

namespace Velvevio.Utility.Factory
{
	public class SimpleFactory
	{
		public SimpleFactory()
		{
		}

		public IFactoryObject CreateObject(params string[] ids)
		{
			return null;
		}

		/// <summary>
		/// The suffix checks ignore case and run in the order shown. Any other path yields null,
		/// and a null path throws NullReferenceException.
		/// </summary>
		public IFactoryObject CreateAnalyzer(string daisyPath)
		{
			if (daisyPath.EndsWith(".epub", StringComparison.OrdinalIgnoreCase))
			{
				return new Epub3Analyzer();
			}
			else if (daisyPath.EndsWith(".opf", StringComparison.OrdinalIgnoreCase))
			{
				return new Daisy3Analyzer();
			}
			else if ((daisyPath.EndsWith("ncc.htm", StringComparison.OrdinalIgnoreCase)) ||
					 (daisyPath.EndsWith("ncc.html", StringComparison.OrdinalIgnoreCase)))
			{
				return new Daisy2Analyzer();
			}
			return null;
		}
	}
}
