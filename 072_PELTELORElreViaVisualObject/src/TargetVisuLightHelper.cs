using System.Collections.Generic;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>The visualization code for a reduced ("light") target visualization, written from its caller.</summary>
	internal static class TargetVisuLightHelper
	{
		/// <summary>
		/// The light target takes the image pools and text lists that the project still holds: their language models go
		/// into the build again, so code of objects removed since is not kept.
		/// </summary>
		internal static void GenerateVisuPrgForTargetVisuLight(string stMessageGuidPragma, LanguageModelHelper lmh, IMetaObject moVisualManager,
			List<IMetaObjectStub> imagePoolsAndTextLists, bool bBeforeCompile)
		{
			foreach (IMetaObjectStub mos in imagePoolsAndTextLists)
			{
				if (APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object is ILanguageModelProvider provider)
					APEnvironment.LanguageModelMgr.PutLanguageModel(provider, false);
			}
		}
	}
}
