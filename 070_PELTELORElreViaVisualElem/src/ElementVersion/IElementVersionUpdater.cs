/*
 * Declares updaters of generic visual elements: a test for which elements apply, the target
 * version, and the update itself.
 */
using System;

using PELTELOR.ElreVia.VisualElem;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem.ElementVersion
{
	public interface IElementVersionUpdater
	{
		bool IsElementToUpdate(GenericVisualElem visualElem);

		Version TargetVersion { get; }

		void PerformUpdate(GenericVisualElem visualElem, bool bIncrVersion);
	}
}
