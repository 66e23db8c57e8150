using System;
using System.Data.SQLite;
using System.IO;
using LibTRANSVERSE.Helper;
using UnityEngine;

namespace LibMETIER.Images
{
    /// <summary>
    /// An image used to generate logos (shape, pattern, outline, symbol) or a placeholder picture
    /// (table STA_ressource_generation_image). The texture is loaded on first use.
    /// </summary>
    public class RessourceGenerationImage : IDisposable
    {
        private Texture2D _texture;

        public int Id { get; set; }
        public string NomImage { get; set; }
        public int Type { get; set; }
        /// <summary>Folder the "images/generation" resources are read from; empty means the application folder.</summary>
        public string PathFolder { get; set; } = string.Empty;

        public RessourceGenerationImage(SQLiteDataReader reader)
        {
            Id = Convert.ToInt32(reader["id"]);
            NomImage = Convert.ToString(reader["nom_image"]);
            Type = Convert.ToInt32(reader["type"]);
        }

        public string RechercherLeCheminDeLImage()
        {
            string racine = string.IsNullOrEmpty(PathFolder) ? Utils.RechercherLePathDeLApplication() : PathFolder;
            return Path.Combine(racine, "images", "generation", NomImage + ".png");
        }

        public Texture2D Texture
        {
            get
            {
                if (_texture == null)
                    _texture = ImageExtensions.LoadImage(RechercherLeCheminDeLImage());
                return _texture;
            }
        }

        /// <summary>Frees the loaded texture.</summary>
        public void Dispose()
        {
            if (_texture != null)
            {
                UnityEngine.Object.DestroyImmediate(_texture);
                _texture = null;
            }
        }
    }
}
