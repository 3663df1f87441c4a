/*
 * Two property bags carry settings for code generation: one implements ICodeGeneratorAttributes
 * with an access-mode override, a label and a register, and the other holds jump flags, a label,
 * an FPU register and a top-level flag. No property validates or derives anything; each one only
 * reads or writes its own backing field.
 */
using _3S.ElreVia.Core.LanguageModel;


namespace _3S.ElreVia.CodeTIC28x
{
    internal class ExpressionAttribures : ICodeGeneratorAttributes
    {
        /// <summary>
        /// Zero means no access-mode flags are set, which stays the value until a caller assigns
        /// one.
        /// </summary>
        private AccessModeFlags m_amf = 0;
        private string m_stLabel = null;
        private IRegister m_RegSwitch = null;            

        public AccessModeFlags OverwriteAM
        {
            get { return m_amf; }
            set { m_amf = value; }
        }

        public string Label
        {
            get { return m_stLabel; }
            set { m_stLabel = value; }
        }

        public IRegister RegSwitch
        {
            get { return m_RegSwitch; }
            set { m_RegSwitch = value; }
        }
    }

    internal class Attributes
    {
        /// <summary>
        /// Every flag in this class starts false and every reference starts null.
        /// </summary>
        bool _bOptimizeJump = false;
        bool _bJumpIfFlase = false;
        string _stLabel = null;
        bool _bTopLefel = false;

        FPURegister _fpuReg = null;

        public bool OptimizeJump
        {
            get { return _bOptimizeJump; }
            set { _bOptimizeJump = value;  }
        }

        public string Label
        {
            get { return _stLabel; }
            set { _stLabel = value; }
        }
        /// <summary>
        /// Reads and writes the _bJumpIfFlase field.
        /// </summary>
        public bool JumpIfFalse
        {
            get { return _bJumpIfFlase; }
            set { _bJumpIfFlase = value;  }
        }


        public FPURegister FPURegister
        {
            get { return _fpuReg; }
            set { _fpuReg = value; }
        }

        public bool TopLevel
        {
            get { return _bTopLefel; }
            set { _bTopLefel = value;  }
        }
    }
}
