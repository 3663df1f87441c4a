using System.Linq;

namespace FenveZa.ElreVia.Plugins.Common
{
    /// <summary>
    /// Application header version is a class on its own, which holds information on ID of the version, its length in bytes
    /// and ID as string. With this approach we can have all information about header versions in one place,
    /// and access it from other classes.
    /// 
    /// Do not forget to update this class when new versions of application header are added.
    /// </summary>
    public class HeaderVersions
    {

            /// <summary>
            /// Header version 4 has no doc comment of its own; its length of 60 bytes is 4 fewer
            /// than version 5. These fields are public and not readonly, so any caller can
            /// overwrite them.
            /// </summary>
            public static int HeaderVersion4Id = 0x14111974;
            public static int HeaderVersion4Length = 60;

            /// <summary>
            /// Application header version 5 = 0x23011980
            /// Length = 64
            /// </summary>
            public static int HeaderVersion5Id = 0x23011980;
            /// <summary>
            /// Each version's ID and length are paired by name only, so adding a version means
            /// adding both fields.
            /// </summary>
            public static int HeaderVersion5Length = 64;
    }
}
