/*
 * Declares a validation rule that checks a section together with the set of link devices passed
 * in.
 */
using System.Collections.Generic;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Sections;

namespace FenveZa.OfflineCyclicData.Validation
{
    internal interface ISectionRuleValidation : IValidationRule
    {
        void Run(IEnumerable<ILinkDevice> devices, ISection section);
    }
}
