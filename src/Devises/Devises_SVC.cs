/*
 * Converts amounts between euros and the game's current currency, whose rate, abbreviation and
 * name come from Options_Memoire.Params.DevisePartie. It also formats an amount with the currency
 * abbreviation, placing it according to the current language.
 */
using LibLOCA;
using LibMEMOIRE.Options;
using LibTRANSVERSE.Helper;
using System;

namespace LibSVC.Devises
{
    public class Devises_SVC
    {
        /// <summary>
        /// Multiplies by the rate and rounds to precision decimals, with midpoint values going to
        /// the even neighbour by default; for example 10 at a rate of 1.1 with precision 0 gives
        /// 11.
        /// </summary>
        public static double ConvertirSommeDansMonnaieCourante(double somme, int precision = 0)
        {
            return Math.Round(somme * Options_Memoire.Params.DevisePartie.ValeurPourUnEuro, precision);
        }

        /// <summary>
        /// convertir somme in euros
        /// </summary>
        public static double ConvertirDevisePourLaBDD(double somme)
        {
            // Converting 1 at 10 decimals yields the rate itself with almost no rounding loss, and
            // dividing by it reverses ConvertirSommeDansMonnaieCourante: 11 at rate 1.1 gives back
            // 10. A zero rate makes the double division return infinity or NaN rather than throw.
            double ratio = ConvertirSommeDansMonnaieCourante(1d, 10);
            somme = somme / ratio;
            return somme;
        }

        public static double ConvertirEnEurosDepuisUSDollars(double somme_en_usd)
        {
            return LibCONSTANTES.Devises.Devises_CONSTANTES.ConvertirEnEurosDepuisUSDollars(somme_en_usd);
        }

        public static string GetAbreviationDevise()
        {
            return Options_Memoire.Params.DevisePartie.AbreviationDevise;
        }

        public static string GetNomDevise()
        {
            return Options_Memoire.Params.DevisePartie.NomDevise;
        }

        public static string GetSymbolWithAmount(double amount, bool addPlus = false, string unit = "", int precision = 0)
        {
            string abreviation = GetAbreviationDevise();

            string amountString = Utils.Pointf(amount, precision);
            // The plus prefix appears only when addPlus is set and the amount is strictly
            // positive, so zero and negative amounts never get it.
            string plus = addPlus && amount > 0d ? "+ " : string.Empty;
            // GB, RU, RO and ES put the abbreviation after the number, while FR, BR, BW and any
            // other language put it before; unit is always appended last, for example
            // abbreviation, space, "+ ", amount, unit in FR.
            switch (Localisation.CurrentLanguage)
            {
                case GameLanguage.FR:
                    return abreviation + " " + plus + amountString + unit;

                case GameLanguage.GB:
                    return plus + amountString + " " + abreviation + unit;

                case GameLanguage.RU:
                case GameLanguage.RO:
                case GameLanguage.ES:
                    return plus + amountString + " " + abreviation + unit;

                case GameLanguage.BR:
                case GameLanguage.BW:
                default:
                    return abreviation + " " + plus + amountString + unit;
            }
        }
    }
}
