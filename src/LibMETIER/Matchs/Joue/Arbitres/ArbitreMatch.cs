using System;
using LibMETIER.Humains;

namespace LibMETIER.Matchs.Joue.Arbitres
{
    /// <summary>
    /// A referee of a played match: his number on the crew, the person and his irritation (0-100).
    /// </summary>
    public class ArbitreMatch
    {
        public byte Numero { get; }
        public HumanBeing Arbitre { get; }
        public float Enervement { get; set; }
        public float EnervementMin { get; set; }

        public ArbitreMatch(byte numero, HumanBeing arbitre)
        {
            Numero = numero;
            Arbitre = arbitre;
        }

        /// <summary>Younger referees start less calm: 10 at 55 years old, 22.5 at 30. It is also the floor for the match.</summary>
        public void InitEnervement()
        {
            Enervement = (float)Math.Max(0, 10 + 0.5 * (55 - Arbitre.Age));
            EnervementMin = Enervement;
        }
    }
}
