using System.Globalization;

namespace LibCONSTANTES.IHM
{
    /// <summary>Display helpers: gender suffix of resource keys, ordinal numbers, kinds of link in a sentence.</summary>
    public static class IHM_CONSTANTES
    {
        // LinkSentence.TypeLien: the kind of object a link in a sentence opens.
        public const byte TYPE_LINK_JOUEUR = 1;
        public const byte TYPE_LINK_COMPETITION = 2;
        public const byte TYPE_LINK_PHASE = 3;
        public const byte TYPE_LINK_CLUB = 4;
        public const byte TYPE_LINK_PERSON = 5;
        public const byte TYPE_LINK_NB_MONTHS = 6;

        /// <summary>Placeholder of an ordinal number in a resource text.</summary>
        private const string BALISE_ORDINAL = "#ord";
        private const byte SEXE_FEMME = 1;

        /// <summary>Suffix added to a resource key for the feminine text: "_F" for sex 1, nothing otherwise (0 men, 100/255 any).</summary>
        public static string GetStringGender(byte sexe)
        {
            return sexe == SEXE_FEMME ? "_F" : string.Empty;
        }

        /// <summary>
        /// Replaces "#ord" in texte with nombre written as an ordinal in the culture's language (1st, 1er/1re, 1.º ...);
        /// sexe 1 gives the feminine form where the language has one, 255 means unspecified.
        /// </summary>
        public static string ReplaceOrdinalNumber(string texte, int nombre, CultureInfo culture, byte sexe = 255)
        {
            if (string.IsNullOrEmpty(texte))
            {
                return texte;
            }
            return texte.Replace(BALISE_ORDINAL, GetOrdinalNumber(nombre, culture, sexe));
        }

        private static string GetOrdinalNumber(int nombre, CultureInfo culture, byte sexe)
        {
            string chiffres = nombre.ToString(culture ?? CultureInfo.InvariantCulture);
            bool feminin = sexe == SEXE_FEMME;
            switch (culture?.TwoLetterISOLanguageName)
            {
                case "fr":
                    if (nombre == 1)
                    {
                        return chiffres + (feminin ? "re" : "er");
                    }
                    return chiffres + "e";
                case "es":
                case "it":
                case "pt":
                    return chiffres + (feminin ? "ª" : "º");
                case "en":
                    int centaine = nombre % 100;
                    if (centaine >= 11 && centaine <= 13)
                    {
                        return chiffres + "th";
                    }
                    switch (nombre % 10)
                    {
                        case 1: return chiffres + "st";
                        case 2: return chiffres + "nd";
                        case 3: return chiffres + "rd";
                        default: return chiffres + "th";
                    }
                default:
                    return chiffres + ".";
            }
        }
    }
}
