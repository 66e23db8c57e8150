using System.IO;

namespace LibTRANSVERSE.Helper
{
    /// <summary>File and folder helpers.</summary>
    public static class Files
    {
        /// <summary>True when the file exists and another handle keeps it from being opened exclusively.</summary>
        public static bool IsFileLocked(FileInfo fichier)
        {
            if (!fichier.Exists) return false;
            try
            {
                using (fichier.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
                return false;
            }
            catch (IOException)
            {
                return true;
            }
        }

        /// <summary>Makes a folder (created if missing) and everything in it writable by clearing read-only flags.</summary>
        public static void GrantAccess(string dossier)
        {
            var info = new DirectoryInfo(dossier);
            if (!info.Exists) info.Create();
            info.Attributes &= ~FileAttributes.ReadOnly;
            foreach (var element in info.GetFileSystemInfos("*", SearchOption.AllDirectories))
                element.Attributes &= ~FileAttributes.ReadOnly;
        }

        /// <summary>Copies the files (not the sub-folders) of a folder into another, created if needed; existing files are replaced only when asked.</summary>
        public static void CopyFilesFromDirectory(string source, string destination, bool ecraser = false)
        {
            if (!Directory.Exists(source)) return;
            Directory.CreateDirectory(destination);
            foreach (var fichier in Directory.GetFiles(source))
            {
                string cible = Path.Combine(destination, Path.GetFileName(fichier));
                if (ecraser || !File.Exists(cible)) File.Copy(fichier, cible, ecraser);
            }
        }
    }
}
