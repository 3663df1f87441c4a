namespace FenveZa.MachineControlStudio.AutoCode.RequiredObjects
{
    /// <summary>
    /// A required code object that holds parameter access code; whether it is hidden or exposed
    /// is given by its Type.
    /// </summary>
    public interface IRequiredParameterAccessCodeObject : IRequiredCodeObject
    {
    }
}
