using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace LibMETIER.Modding
{
    /// <summary>
    /// A mod (Steam Workshop item or local folder). The layout matches the structure the native
    /// Steam wrapper hands back, and the same fields are read from a mod's mod_info.xml.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct ItemWorkshop
    {
        /// <summary>Visibility of a Workshop item.</summary>
        public static class EVisibility
        {
            public enum TypeVisibilite
            {
                eVisibilityPublic = 0,
                eVisibilityFriendsOnly = 1,
                eVisibilityPrivate = 2,
                eVisibilityUnlisted = 3
            }
        }

        public EVisibility.TypeVisibilite m_eVisibility;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 129)]
        public string m_szTitle;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8000)]
        public string m_szDescription;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string m_szContentFolder;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string m_szPreviewFile;
        /// <summary>Tags separated by commas.</summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1025)]
        public string m_szTags;

        public ItemWorkshop(EVisibility.TypeVisibilite visibilite, string titre, string description, string dossierContenu, string fichierApercu, string[] tags)
        {
            m_eVisibility = visibilite;
            m_szTitle = titre;
            m_szDescription = description;
            m_szContentFolder = dossierContenu;
            m_szPreviewFile = fichierApercu;
            m_szTags = string.Join(",", tags);
        }

        public void SetTags(List<string> tags)
        {
            m_szTags = string.Join(",", tags);
        }
    }
}
