using System;

namespace LibMETIER.Matchs.Joue
{
    /// <summary>
    /// Look of the hall during a played match: the background drawn behind the court.
    /// </summary>
    public class EtatSalle
    {
        /// <summary>Backgrounds per size of hall.</summary>
        public const byte NOMBRE_VARIANTES = 3;

        private readonly SalleMatch _salle;
        private readonly Random _aleatoire;

        /// <summary>Background index: size of the hall (0 gym to 3 arena) times NOMBRE_VARIANTES plus a variant.</summary>
        public byte FondSalle { get; private set; }

        public EtatSalle(SalleMatch salle, Random aleatoire)
        {
            _salle = salle;
            _aleatoire = aleatoire;
        }

        /// <summary>Picks a background matching the hall's capacity; a hall without a club (national teams) is an arena.</summary>
        public void ChoisirFondSalle()
        {
            int capacite = _salle.Salle == null ? int.MaxValue : _salle.Capacite;
            byte taille = capacite < 1500 ? (byte)0 : capacite < 5000 ? (byte)1 : capacite < 12000 ? (byte)2 : (byte)3;
            FondSalle = (byte)(taille * NOMBRE_VARIANTES + _aleatoire.Next(0, NOMBRE_VARIANTES));
        }
    }
}
