// Stand-in for the host platform: asked for the password of encrypted objects while a project loads.

namespace _3S.ElreVia.Core.Objects
{
    public delegate void PromptEncryptionPasswordEventHandler(object sender, PromptEncryptionPasswordEventArgs e);
}
