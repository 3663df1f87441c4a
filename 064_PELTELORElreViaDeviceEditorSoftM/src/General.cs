using System;
using System.Windows.Forms;

using _3S.ElreVia;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.MessageService;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.EngineConnection;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.SoftMotion;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
	abstract class General
	{
		#region implementation
		/// <summary>
		/// Die übergebene Stringvariable wird auf eine gültige LREAL Zahl überprüft.
		/// Wenn ein Fehler gefunden wird, wird im ErrorProvider eine entsprechende Meldung ausgegeben. 
		/// </summary>
		/// <param name="ep">ErrorProvider des aufrufenden Fensters</param>
		/// <param name="c">Control des aufrufenden Fensters dem die Fehlermeldung angehängt werden soll</param>
		/// <param name="stValue">zu prüfender String</param>
		/// <param name="bPosAllowed">true, wenn positive Zahlen zulässig sind, ansonsten false</param>
		/// <param name="bZeroAllowed">true, wenn Zahlen mit dem Wert Null zulässig sind, ansonsten false</param>
		/// <param name="bNegAllowed">true, wenn negative Zahlen zulässig sind, ansonsten false</param>
		/// <param name="bResult">Im Erfolgsfalle wird für diesen Parameter true geliefert, im Fehlerfalle false.</param>
		/// <returns>LREAL-Zahl</returns>
		public static double CheckREALSetEP(ErrorProvider ep, Control c, string stValue,
			bool bPosAllowed, bool bZeroAllowed, bool bNegAllowed,
			ref bool bResult)
		{
			double fValue = 0;
			bool bError = false;

			try
			{
				IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner("", false, false, false, false);
				// The prefix LREAL# makes the scanner read the input as a typed LREAL literal. For
				// example, "2.5" is scanned as LREAL#2.5.
				string stText = "LREAL#" + stValue;
				scanner.Initialize(stText);

				IToken token;
				// The first token is fetched before the loop, so an empty input still gets one
				// pass through the switch.
				scanner.GetNext(out token);
				do
				{
					switch (token.Type)
					{
						case TokenType.Comment:
							// Kommentare interessieren nicht, aber kommen so vor.
							break;
						case TokenType.Literal:	//  im Wesentlichen '#'
							bool bUnary = false;
							Operator op = default(Operator);
							scanner.GetReal(token, ref fValue, ref op, ref bUnary);
							// A unary sign found inside the literal is treated as an error.
							if (bUnary == true)
								bError = true;
							break;
						// Any token other than a comment or a literal, for example a second number
						// or an operator, makes the input invalid.
						default:
							bError = true;
							break;
					}
					scanner.GetNext(out token);
				} while (bError == false && token.Type != TokenType.EOS);
			}
			catch
			{
				// Any exception thrown by the scanner is reported as an invalid LREAL value, in
				// the same way as a parse error.
				bError = true;
			}

			string sError;
			if (bError == true)
			{
				sError = Strings.NotCorrectLREALValue;
				bResult = false;
				// Invalid input always returns 0, together with bResult set to false.
				fValue = 0;
			}
			else if (fValue > 0 && bPosAllowed == false)
			{
				sError = Strings.ValueMustNotBePositive;
				bResult = false;
			}
			else if (fValue < 0 && bNegAllowed == false)
			{
				sError = Strings.ValueMustNotBeNegative;
				bResult = false;
			}
			else if (fValue == 0 && bZeroAllowed == false)
			{
				sError = Strings.ValueMustNotBeZero;
				bResult = false;
			}
			else
			{
				// The empty message clears any error shown earlier on the control.
				sError = "";
				bResult = true;
			}
			// ErrorProvider is optional; when it is null only the value and bResult are returned.
			if (ep != null)
				ep.SetError(c, sError);

			return fValue;
		}
		#endregion
	}
}
