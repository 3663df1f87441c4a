/*
 * Offers static lookups of signatures through the language model manager's precompile contexts,
 * plus null-tolerant cloning of type-node values. GetSubSignatures gathers the child signatures of
 * a signature and of each base reached through ISignature2.BaseExpression. FindSignature parses a
 * name and tries it in the global scope of one library or of all contexts, then falls back to
 * FindSignatureGlobally, which splits dotted names into library, application and variable parts.
 * CloneHelper maps null to null and recursively clones the elements of lists and dictionaries
 * after cloning the container itself.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using _3S.ElreVia.Core.LanguageModel;

using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// helper class for common methods
	/// </summary>
	internal abstract class LanguageModelUtilities
	{
		/// <summary>
		/// The result lists the signature's own children first, then those of each base in chain
		/// order; duplicates are not removed.
		/// </summary>
		public static ISignature[] GetSubSignatures(ISignature sign, bool bWithBaseSignatures)
		{
			if (sign == null)
			{
				throw new ArgumentNullException("sign");
			}

			ArrayList alResult = new ArrayList();
			AddAllSubSignatures(sign, alResult);

			if (sign is ISignature2)
			{
				ISignature2 signBase = (ISignature2)sign;
				// The walk stops when a signature has no base expression or when the manager
				// cannot resolve one to a base signature.
				while (signBase.BaseExpression != null)
				{
					signBase = APEnvironment.LanguageModelMgr.GetBaseSignature(signBase);
					if (signBase == null)
					{
						break;
					}
					AddAllSubSignatures(signBase, alResult);
				}

			}

			// Copies the untyped list into a typed array; when nothing is found the result is an
			// empty array, not null.
			ISignature[] sresult = new ISignature[alResult.Count];
			alResult.CopyTo(sresult, 0);

			return sresult;
		}

		public static ISignature[] GetAllSubSignatures(ISignature sign)
		{
			return GetSubSignatures(sign, true);
		}


		public static ISignature FindSignature(string name, string libraryPathScope)
		{
			IEnumerable<IPreCompileContext> contexts = null;

			if (String.IsNullOrEmpty(libraryPathScope))
			{
				contexts = APEnvironment.LanguageModelMgr.AllPreCompileContexts(true, true);
			}
			else
			{
				foreach (IPreCompileContext ctx in APEnvironment.LanguageModelMgr.AllPreCompileContexts(false, true))
				{
					if (String.Equals(libraryPathScope, ctx.LibraryPath, StringComparison.OrdinalIgnoreCase))
					{
						contexts = new IPreCompileContext[] { ctx };
						break;
					}
				}
			}

			// contexts stays null only when a scope was given and no library path matched; the
			// search then goes straight to the fallback.
			if (contexts != null)
			{
				foreach(IPreCompileContext ctx in contexts)
				{
					// The name is scanned and parsed as an operand again for each context, then
					// looked up in that context's global scope, which is created with Guid.Empty.
					IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(name, false, false, false, false);
					IExpression expr = APEnvironment.LanguageModelMgr.CreateParser(scanner).ParseOperand();
					IPrecompileScope2 globalScope = ctx.CreatePrecompileScope(Guid.Empty) as IPrecompileScope2;
					if (expr != null && globalScope != null)
					{
						ISignature signature = globalScope.FindSignatureGlobal(expr);
						if (signature != null)
						{
							return signature;
						}
					}
				}
			}

			// Reached when no searched context yields a signature.
			return FindSignatureGlobally(name);
		}

		public static ISignature FindSignatureGlobally(string stName)
		{
			try
			{
				//Check if the qualified name addresses a global variable in a static function block
				if (stName.IndexOf(".") >= 0)
				{
					// Example: "Lib.App.var" has three parts and finds its context from the
					// library and application names; "App.var" has two and tries an application
					// first, then a namespace. Any other part count leaves context null and
					// returns null.
					string[] libelements = stName.Split('.');
					IPreCompileContext context = null;
					if (libelements.Length == 3)
					{
						//LibName.applicationName.variableName
						Guid guid = APEnvironment.LanguageModelMgr.GetCompileContextGuidByName(libelements[0].Trim(), libelements[1].Trim());

						context = APEnvironment.LanguageModelMgr.GetPrecompileContext(guid);

						stName = libelements[2].Trim();

					}
					else if (libelements.Length == 2)
					{
						//name is most probably an application: "applicationName.variableName"
						Guid guid = APEnvironment.LanguageModelMgr.GetApplicationGuidByName(libelements[0].Trim());
						if (guid != Guid.Empty)
						{
							context = APEnvironment.LanguageModelMgr.GetPrecompileContext(guid);
						}
						else // Name may be a qualified library name, though without vendor: "Libname(?).variableName"
						{
							context = FindPreCompilecontextByNamespace(libelements[0].Trim());
						}
						stName = libelements[1].Trim();
					}

					if (context != null)
					{
						return context.GetSignature(stName);
					}
				}
				else //Check if the simple name addresses a global variable in an unqualified environment.
				{
					// An unqualified name returns the first match across all contexts, in the
					// order the manager lists them.
					foreach (IPreCompileContext ctx in AllPrecompileContexts(true, true))
					{
						ISignature signature = ctx.GetSignature(stName);
						if (signature != null)
						{
							return signature;
						}

					}

				}
			}
			catch (Exception err)
			{
				// Any exception during the lookup, including the one a null name causes, is
				// written to debug output and becomes a null result.
				Debug.WriteLine(err.ToString());
			}
			return null;
		}

		static IPreCompileContext[] AllPrecompileContexts(bool bSearchInLibraries, bool bSearchInResources)
		{
			return APEnvironment.LanguageModelMgr.AllPreCompileContexts(bSearchInResources, bSearchInLibraries);
		}

		static void AddAllSubSignatures(ISignature sign, ArrayList alResult)
		{
			foreach (IPreCompileContext ctx in AllPrecompileContexts(true, true))
			{
				// Only the first context that reports children is used, and the method returns
				// there; if no context does, nothing is added.
				ISignature[] signChildren = ctx.GetSubSignatures(sign.ObjectGuid);
				if (signChildren != null && signChildren.Length > 0)
				{
					//sign is defined in this context
					alResult.AddRange(signChildren);
					return;
				}
			}
		}

		static IPreCompileContext FindPreCompilecontextByNamespace(string stNamespace)
		{
			foreach (IPreCompileContext ctx in AllPrecompileContexts(true, true))
			{
				// Namespaces are compared case-insensitively and the first match wins.
				if (String.Compare(ctx.Namespace, stNamespace, StringComparison.OrdinalIgnoreCase) == 0)
				{
					return ctx;
				}
			}

			return null;
		}
	}

	/// <summary>
	/// helper class for cloning objects with null handling
	/// </summary>
	internal abstract class CloneHelper
	{
		public static string CloneString(string st)
		{
			if (st == null)
				return null;

			// String.Clone returns the same reference, so the copy shares the string instance.
			return (string)st.Clone();
		}

		public static TypeNode CloneTypeNode(TypeNode tn)
		{
			if (tn == null)
				return null;

			return (TypeNode)tn.Clone();
		}

		public static ITypeNodeType CloneTypeNodeType(ITypeNodeType tnt)
		{
			if (tnt == null)
				return null;

			// Values that cannot be cloned are shared with the copy rather than duplicated.
			if (!(tnt is ICloneable))
				return tnt;

			return (ITypeNodeType)((ICloneable)tnt).Clone();
		}

		public static TypeNodeAttributes CloneTypeNodeAttributes(TypeNodeAttributes tna)
		{
			if (tna == null)
				return null;

			return (TypeNodeAttributes)tna.Clone();
		}

		public static object CloneBasicTypeNodeValue(object obj)
		{
			if (obj == null)
				return null;
			if (!(obj is ICloneable))
				return obj;

			// A GenericObject makes its own deep copy, so its contents are not walked here.
			if (obj is _3S.ElreVia.Core.Objects.GenericObject)
				return ((_3S.ElreVia.Core.Objects.GenericObject)obj).Clone(); //deep copy our GenericObject

			//deep or shallow copy other cloneable object
			object clone = ((ICloneable)obj).Clone();

			// The container is cloned first, then each slot in the copy is overwritten with a
			// recursively cloned element; this needs a writable copy with the same count as the
			// source.
			if (obj is IList)
			{
				//clone list elements
				IList source = (IList)obj;
				IList target = (IList)clone;
				for (int i = 0; i < source.Count; i++)
				{
					target[i] = CloneBasicTypeNodeValue(source[i]);
				}
				return target;
			}
			else if (obj.GetType().IsArray)
			{
				//clone list elements
				if (obj.GetType().GetArrayRank() > 1)
					throw new _3S.ElreVia.Core.Objects.MultiDimensionalArraysNotSupportedException();
				// This branch walks only one-dimensional arrays that start at index 0; other
				// shapes raise the exceptions thrown around it.
				Array source = (Array)obj;
				Array target = (Array)clone;
				if (source.GetLowerBound(0) != 0)
					throw new _3S.ElreVia.Core.Objects.NonZeroLowerBoundNotSupportedException();
				int len = source.GetLength(0);
				for (int i = 0; i < len; i++)
				{
					object el = CloneBasicTypeNodeValue(source.GetValue(i));
					target.SetValue(el, i);
				}
				return target;
			}
			else if (obj is IDictionary)
			{
				//clone dictionary elements
				IDictionary source = (IDictionary)obj;
				IDictionary target = (IDictionary)clone;
				// Each key and value is cloned and written back under the cloned key; a cloned key
				// equal to the original replaces that entry.
				foreach (DictionaryEntry de in source)
				{
					object oldkey = de.Key;
					object oldvalue = de.Value;
					object newkey = CloneBasicTypeNodeValue(oldkey);
					object newvalue = CloneBasicTypeNodeValue(oldvalue);
					target[newkey] = newvalue;
				}
				return clone;
			}
			return clone;
		}

		public static IBasicTypeNode CloneBasicTypeNode(IBasicTypeNode btn)
		{
			if (btn == null)
				return null;

			// A node that cannot be cloned is returned as the same instance.
			if (btn is ICloneable)
				return (IBasicTypeNode)((ICloneable)btn).Clone();

			return btn;
		}
	}
}
