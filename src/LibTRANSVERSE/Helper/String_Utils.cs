using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

namespace LibTRANSVERSE.Helper
{
    /// <summary>
    /// String helpers: object (de)serialisation to text, accent removal, and the save format's compressed names.
    /// </summary>
    public static class String_Utils
    {
        /// <summary>Serialises a [Serializable] object graph to Base64 text (binary formatter, so the exact types come back).</summary>
        public static string SerializeObject(object objet)
        {
            if (objet == null) return string.Empty;
            using (var flux = new MemoryStream())
            {
                new BinaryFormatter().Serialize(flux, objet);
                return Convert.ToBase64String(flux.ToArray());
            }
        }

        /// <summary>Reverse of SerializeObject; null for empty text. Only types of this library and of the framework core are accepted.</summary>
        public static object DeserializeObject(string texte)
        {
            if (string.IsNullOrWhiteSpace(texte)) return null;
            using (var flux = new MemoryStream(Convert.FromBase64String(texte.Trim())))
            {
                return new BinaryFormatter { Binder = new TypesAutorises() }.Deserialize(flux);
            }
        }

        /// <summary>Removes accents and other combining marks ("Éric Müller" gives "Eric Muller").</summary>
        public static string RemoveDiacritics(this string texte)
        {
            if (string.IsNullOrEmpty(texte)) return texte;
            var resultat = new StringBuilder(texte.Length);
            foreach (char c in texte.Normalize(NormalizationForm.FormD))
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark) resultat.Append(c);
            }
            return resultat.ToString().Normalize(NormalizationForm.FormC);
        }

        /// <summary>Compressed form of a name in a compressed save: UTF-8, gzip, then Base64.</summary>
        public static string CompressString(string texte)
        {
            if (string.IsNullOrEmpty(texte)) return texte;
            byte[] octets = Encoding.UTF8.GetBytes(texte);
            using (var sortie = new MemoryStream())
            {
                using (var gzip = new GZipStream(sortie, CompressionMode.Compress, true))
                {
                    gzip.Write(octets, 0, octets.Length);
                }
                return Convert.ToBase64String(sortie.ToArray());
            }
        }

        /// <summary>
        /// Reverse of CompressString. Text that is not in the compressed form is logged (with the caller's name) and returned unchanged.
        /// </summary>
        public static string DecompressString(string texteCompresse, string source = "")
        {
            if (string.IsNullOrEmpty(texteCompresse)) return texteCompresse;
            try
            {
                using (var entree = new MemoryStream(Convert.FromBase64String(texteCompresse)))
                using (var gzip = new GZipStream(entree, CompressionMode.Decompress))
                using (var lecteur = new StreamReader(gzip, Encoding.UTF8))
                {
                    return lecteur.ReadToEnd();
                }
            }
            catch (Exception e) when (e is FormatException || e is InvalidDataException)
            {
                Monitoring.Exception(e, "String_Utils > DecompressString > " + source);
                return texteCompresse;
            }
        }

        /// <summary>Lets the binary formatter build only types of this library and of the framework's core assemblies (and generics of them).</summary>
        private sealed class TypesAutorises : SerializationBinder
        {
            private static readonly string[] AssembliesAutorisees =
            {
                typeof(String_Utils).Assembly.GetName().Name, typeof(object).Assembly.GetName().Name,
                typeof(Uri).Assembly.GetName().Name, typeof(Enumerable).Assembly.GetName().Name
            };

            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !EstAutorise(type)) throw new SerializationException("Type not allowed: " + typeName);
                return type;
            }

            private static bool EstAutorise(Type type)
            {
                if (type.HasElementType) return EstAutorise(type.GetElementType());
                if (!AssembliesAutorisees.Contains(type.Assembly.GetName().Name)) return false;
                return !type.IsGenericType || type.GetGenericArguments().All(EstAutorise);
            }
        }
    }
}
