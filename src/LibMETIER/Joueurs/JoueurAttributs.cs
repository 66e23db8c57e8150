/*
 * Keeps a player's twenty-one attribute values in one array indexed by their type code, so the
 * named properties, GetAttribut and SetAttribut all read and write the same slots. Every write
 * goes through SetAttribut, which raises IsModified only when a value really changes; no method
 * here clears the flag. Readers get the raw decimals, whole 0-20 match values from Arrondir, plain
 * attack and defence means, a position average weighted by the PoidsParPoste table, or a list of
 * every attribute but the potential.
 */
using System;
using System.Collections.Generic;

namespace LibMETIER.Joueurs
{
    /// <summary>
    /// Attributes of a player (0-20, decimals kept for progression); IsModified flags them for the background save.
    /// </summary>
    public class JoueurAttributs
    {
        /// <summary>
        /// Type codes run from 1 to 21 and double as indexes into _valeurs, so slot 0 is never
        /// used.
        /// </summary>
        public const byte ATTRIBUT_DEFENSE_INT = 1;
        public const byte ATTRIBUT_DEFENSE_EXT = 2;
        public const byte ATTRIBUT_2_POINTS = 3;
        public const byte ATTRIBUT_3_POINTS = 4;
        public const byte ATTRIBUT_LANCER_FRANC = 5;
        public const byte ATTRIBUT_TIR_INTERIEUR = 6;
        public const byte ATTRIBUT_PENETRATION = 7;
        public const byte ATTRIBUT_PASSE = 8;
        public const byte ATTRIBUT_DRIBBLE = 9;
        public const byte ATTRIBUT_REBOND_OFF = 10;
        public const byte ATTRIBUT_REBOND_DEF = 11;
        public const byte ATTRIBUT_VITESSE = 12;
        public const byte ATTRIBUT_ACC = 13;
        public const byte ATTRIBUT_EXPLOSIVITE = 14;
        public const byte ATTRIBUT_ENDURANCE = 15;
        public const byte ATTRIBUT_FREQUENCE_BLESSURE = 16;
        public const byte ATTRIBUT_REGULARITE = 17;
        public const byte ATTRIBUT_MOTIVATION = 18;
        public const byte ATTRIBUT_EXPERIENCE = 19;
        public const byte ATTRIBUT_COLLECTIF = 20;
        public const byte ATTRIBUT_POTENTIEL = 21;
        /// <summary>
        /// Equals the highest code, so the range checks in GetAttribut and SetAttribut accept
        /// exactly the codes 1 to 21.
        /// </summary>
        public const byte NOMBRE_ATTRIBUTS = 21;

        // Weight of each attribute (index = type) in the average of each position (1 to 5).
        private static readonly double[][] PoidsParPoste =
        {
            null,
            //                 -  dI dE 2p 3p LF TI Pe Pa Dr RO RD Vi Ac Ex En FB Re Mo XP Co
            new double[] { 0, 1, 3, 1, 2, 1, 0, 2, 4, 4, 0, 1, 3, 2, 1, 1, 0, 1, 0, 1, 2 },
            new double[] { 0, 1, 3, 2, 4, 2, 0, 3, 2, 2, 0, 1, 2, 2, 1, 1, 0, 1, 0, 1, 1 },
            new double[] { 0, 2, 3, 3, 3, 1, 1, 3, 1, 1, 1, 2, 2, 1, 2, 1, 0, 1, 0, 1, 1 },
            new double[] { 0, 3, 1, 3, 1, 1, 3, 1, 1, 0, 3, 3, 1, 1, 2, 1, 0, 1, 0, 1, 1 },
            new double[] { 0, 4, 0, 2, 0, 1, 4, 0, 1, 0, 4, 4, 0, 0, 2, 1, 0, 1, 0, 1, 1 },
        };

        /// <summary>
        /// Holds one slot per code plus slot 0, which no accessor reads or writes; every value
        /// starts at 0.
        /// </summary>
        private readonly double[] _valeurs = new double[NOMBRE_ATTRIBUTS + 1];

        /// <summary>The player these attributes belong to (DYN_joueur.joueur_id), so that they can be saved alone.</summary>
        public int IdJoueur { get; set; }

        /// <summary>True when an attribute changed since the last save.</summary>
        public bool IsModified { get; set; }

        /// <summary>
        /// A code outside 1-21, including 0, returns 0 instead of throwing.
        /// </summary>
        public double GetAttribut(byte type)
        {
            return type >= 1 && type <= NOMBRE_ATTRIBUTS ? _valeurs[type] : 0;
        }

        public void SetAttribut(byte type, double valeur)
        {
            // An out-of-range code is ignored, and writing the value already held returns early,
            // so an unchanged value never marks the attributes for saving.
            if (type < 1 || type > NOMBRE_ATTRIBUTS || _valeurs[type] == valeur)
                return;
            _valeurs[type] = valeur;
            IsModified = true;
        }

        /// <summary>
        /// Getters index the array directly, but setters route through SetAttribut, so assigning a
        /// property also raises IsModified when the value changes.
        /// </summary>
        public double Attribut_defense_int { get => _valeurs[ATTRIBUT_DEFENSE_INT]; set => SetAttribut(ATTRIBUT_DEFENSE_INT, value); }
        public double Attribut_defense_ext { get => _valeurs[ATTRIBUT_DEFENSE_EXT]; set => SetAttribut(ATTRIBUT_DEFENSE_EXT, value); }
        public double Attribut_2_points { get => _valeurs[ATTRIBUT_2_POINTS]; set => SetAttribut(ATTRIBUT_2_POINTS, value); }
        public double Attribut_3_points { get => _valeurs[ATTRIBUT_3_POINTS]; set => SetAttribut(ATTRIBUT_3_POINTS, value); }
        public double Attribut_lancer_franc { get => _valeurs[ATTRIBUT_LANCER_FRANC]; set => SetAttribut(ATTRIBUT_LANCER_FRANC, value); }
        public double Attribut_tir_interieur { get => _valeurs[ATTRIBUT_TIR_INTERIEUR]; set => SetAttribut(ATTRIBUT_TIR_INTERIEUR, value); }
        public double Attribut_penetration { get => _valeurs[ATTRIBUT_PENETRATION]; set => SetAttribut(ATTRIBUT_PENETRATION, value); }
        public double Attribut_passe { get => _valeurs[ATTRIBUT_PASSE]; set => SetAttribut(ATTRIBUT_PASSE, value); }
        public double Attribut_dribble { get => _valeurs[ATTRIBUT_DRIBBLE]; set => SetAttribut(ATTRIBUT_DRIBBLE, value); }
        public double Attribut_rebond_off { get => _valeurs[ATTRIBUT_REBOND_OFF]; set => SetAttribut(ATTRIBUT_REBOND_OFF, value); }
        public double Attribut_rebond_def { get => _valeurs[ATTRIBUT_REBOND_DEF]; set => SetAttribut(ATTRIBUT_REBOND_DEF, value); }
        public double Attribut_vitesse { get => _valeurs[ATTRIBUT_VITESSE]; set => SetAttribut(ATTRIBUT_VITESSE, value); }
        public double Attribut_acc { get => _valeurs[ATTRIBUT_ACC]; set => SetAttribut(ATTRIBUT_ACC, value); }
        public double Attribut_explosivite { get => _valeurs[ATTRIBUT_EXPLOSIVITE]; set => SetAttribut(ATTRIBUT_EXPLOSIVITE, value); }
        public double Attribut_endurance { get => _valeurs[ATTRIBUT_ENDURANCE]; set => SetAttribut(ATTRIBUT_ENDURANCE, value); }
        public double Attribut_frequence_blessure { get => _valeurs[ATTRIBUT_FREQUENCE_BLESSURE]; set => SetAttribut(ATTRIBUT_FREQUENCE_BLESSURE, value); }
        public double Attribut_regularite { get => _valeurs[ATTRIBUT_REGULARITE]; set => SetAttribut(ATTRIBUT_REGULARITE, value); }
        public double Attribut_motivation { get => _valeurs[ATTRIBUT_MOTIVATION]; set => SetAttribut(ATTRIBUT_MOTIVATION, value); }
        public double Attribut_experience { get => _valeurs[ATTRIBUT_EXPERIENCE]; set => SetAttribut(ATTRIBUT_EXPERIENCE, value); }
        public double Attribut_collectif { get => _valeurs[ATTRIBUT_COLLECTIF]; set => SetAttribut(ATTRIBUT_COLLECTIF, value); }
        /// <summary>Potential (0-20).</summary>
        public double PotentielDouble { get => _valeurs[ATTRIBUT_POTENTIEL]; set => SetAttribut(ATTRIBUT_POTENTIEL, value); }

        // Whole values as used by the match engine and the scouting reports.
        public byte DefenseIntMatch => Arrondir(Attribut_defense_int);
        public byte DefenseExtMatch => Arrondir(Attribut_defense_ext);
        public byte TirInterieurMatch => Arrondir(Attribut_tir_interieur);
        public byte LFMatch => Arrondir(Attribut_lancer_franc);
        public byte EnduranceMatch => Arrondir(Attribut_endurance);
        public byte FrequenceBlessureMatch => Arrondir(Attribut_frequence_blessure);
        public byte RegulariteMatch => Arrondir(Attribut_regularite);
        public byte ExperienceMatch => Arrondir(Attribut_experience);
        public byte CollectifMatch => Arrondir(Attribut_collectif);
        public byte PotentielMatch => Arrondir(PotentielDouble);

        /// <summary>
        /// Rounds with Math.Round's default to-even rule, then clamps to 0-20: 12.5 gives 12, 13.5
        /// gives 14, 23.4 gives 20 and -1 gives 0.
        /// </summary>
        private static byte Arrondir(double valeur)
        {
            return (byte)Math.Max(0, Math.Min(20, Math.Round(valeur)));
        }

        /// <summary>Weighted average of the attributes for a position (1-5).</summary>
        public double CalculerMoyennePoste(byte poste)
        {
            // Position 0 would hit the null row and anything above 5 has no row, so both cases
            // return 0 before the table is read.
            if (poste < 1 || poste > 5)
                return 0;
            double[] poids = PoidsParPoste[poste];
            double somme = 0, total = 0;
            // Each row has 21 weights at indexes 0-20, so the loop covers codes 1 to 20 and the
            // potential never counts.
            for (int i = 1; i < poids.Length; i++)
            {
                somme += _valeurs[i] * poids[i];
                total += poids[i];
            }
            // Dividing by the weight sum keeps the result on the 0-20 scale. For position 1 the
            // weights total 30, so a player with every attribute at 10 averages 10. Raising only
            // passing (weight 4) to 15 gives (300 + 20) / 30 ≈ 10.67.
            return somme / total;
        }

        public double GetMoyenneAttaque()
        {
            // Equal-weight mean of the eight offensive attributes, including offensive rebounding;
            // with all eight at 12 the result is 12.
            return (Attribut_2_points + Attribut_3_points + Attribut_lancer_franc + Attribut_tir_interieur + Attribut_penetration + Attribut_passe + Attribut_dribble + Attribut_rebond_off) / 8d;
        }

        public double GetMoyenneDefense()
        {
            // Equal-weight mean of interior defence, exterior defence and defensive rebounding.
            return (Attribut_defense_int + Attribut_defense_ext + Attribut_rebond_def) / 3d;
        }

        /// <summary>Every attribute except the potential, as (type, value) pairs.</summary>
        public List<AttributePlayer> GetToutesLesNotesDuJoueur()
        {
            var notes = new List<AttributePlayer>();
            // The loop stops before ATTRIBUT_POTENTIEL, which gives 20 entries for codes 1 to 20
            // in code order.
            for (byte i = 1; i < ATTRIBUT_POTENTIEL; i++)
                notes.Add(new AttributePlayer(i, _valeurs[i]));
            return notes;
        }
    }
}
