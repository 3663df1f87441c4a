/*
 * Describes one variable an input needs: its name, its required type, and an optional tag and
 * flags. It also carries an online variable reference and an online expression, which are empty at
 * construction and can be set afterwards. When a preprocessor is supplied, the name is passed
 * through it once in the constructor, so Name returns the preprocessed expression.
 */
using System;

using _3S.ElreVia.VisuGenerated;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
 internal sealed class InputVariable : IInputVariable2
 {
  #region Members 

  private string                          _stName         = null;         // full name of variable incl. path 
  private IInputVariableType              _type           = null;         // type of variable 
  private _3S.ElreVia.Core.Online.IOnlineVarRef       _onlVarRef      = null;         // variable reference 
  private _3S.ElreVia.OnlineExpressionInterpreter.IOnlineExpression   _onlExpression    = null;     // an object, containing an expression that can be 
                                                                                        // evaluated on the fly. 

  private object                          _tag            = null;
  private InputVariableFlags              _flags;
  #endregion

  internal InputVariable(string stName, IInputVariableType type, IVariablePreprocessor variablePreprocessor)
  {
   if (variablePreprocessor != null)
    stName = variablePreprocessor.PreprocessVariableExpression(stName);

   _stName = stName;
   _type   = type; 
  }

  /// <summary>
  /// Chains to the basic constructor, so preprocessing happens before the tag and flags are stored.
  /// </summary>
  internal InputVariable(string stName, IInputVariableType type, IVariablePreprocessor variablePreprocessor, object tag, InputVariableFlags flags) 
   : this(stName, type, variablePreprocessor)
  {
   _tag = tag;
   _flags = flags;
  }


  #region IInputVariable Members

  public string Name
  {
   get{ return _stName;}
  }

  public IInputVariableType RequiredType
  {
   get{ return _type;}
  }

  public _3S.ElreVia.Core.Online.IOnlineVarRef OnlineVarRef
  {
   get{ return _onlVarRef; }
   set{ _onlVarRef = value; }

  }

  public _3S.ElreVia.OnlineExpressionInterpreter.IOnlineExpression OnlineExpression
  {
   get{ return _onlExpression; }
   set{ _onlExpression = value; }

  }

  public object Tag
  {
   get { return _tag; }
   set { _tag = value; }
  }

  public InputVariableFlags Flags
  {
   get { return _flags; }
  }

  #endregion
 }
}
