/*
 * Stored parameter definition: the submitted fields plus a database id.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.Source
{
    public class ParameterDefinition : CommitParamDefinition
    {
        public long ID { get; set; }
    }
}
