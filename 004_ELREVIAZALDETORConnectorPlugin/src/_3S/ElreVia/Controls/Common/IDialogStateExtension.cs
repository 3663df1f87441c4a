/*
 * Gets and sets extra dialog settings as string key/value pairs in one dictionary.
 */
using System.Collections.Generic;

namespace _3S.ElreVia.Controls.Common
{
    public interface IDialogStateExtension
    {
        Dictionary<string, string> GetAdditionalSettings();
        void SetAdditionalSettings(Dictionary<string, string> settings);
    }
}
