using System.Linq;
using LibMETIER.Competition;

namespace LibMETIER.Competitions.Clubs
{
    /// <summary>
    /// Which attributes of a player the user can see: 8 attack slots and 6 each for defence, physical and
    /// mental, each shown exactly, as a range or hidden. How much is unlocked depends on a reputation level.
    /// </summary>
    public class AfficherNotes
    {
        private const int NB_ATTAQUE = 8;
        private const int NB_DEFENSE = 6;
        private const int NB_PHYSIQUE = 6;
        private const int NB_MENTAL = 6;

        private StateAttributePlayer[] _attaques;
        private StateAttributePlayer[] _defenses;
        private StateAttributePlayer[] _physiques;
        private StateAttributePlayer[] _mentals;

        /// <summary>Every slot starts shown exactly when toutVisible is set, hidden otherwise.</summary>
        public AfficherNotes(bool toutVisible)
        {
            _attaques = Creer(NB_ATTAQUE, toutVisible);
            _defenses = Creer(NB_DEFENSE, toutVisible);
            _physiques = Creer(NB_PHYSIQUE, toutVisible);
            _mentals = Creer(NB_MENTAL, toutVisible);
        }

        public int IdJoueur { get; set; }
        public int IdEquipe { get; set; }

        // The getters hand out copies: changes are kept only once passed back to UpdateAttributs.
        public StateAttributePlayer[] getAttaque() => Copier(_attaques);
        public StateAttributePlayer[] getDefense() => Copier(_defenses);
        public StateAttributePlayer[] getPhysique() => Copier(_physiques);
        public StateAttributePlayer[] getMental() => Copier(_mentals);

        /// <summary>Stores the four groups (copied); a null or wrong-sized group is left unchanged.</summary>
        public void UpdateAttributs(StateAttributePlayer[] attaques, StateAttributePlayer[] defenses,
            StateAttributePlayer[] physiques, StateAttributePlayer[] mentals)
        {
            if (attaques != null && attaques.Length == NB_ATTAQUE) _attaques = Copier(attaques);
            if (defenses != null && defenses.Length == NB_DEFENSE) _defenses = Copier(defenses);
            if (physiques != null && physiques.Length == NB_PHYSIQUE) _physiques = Copier(physiques);
            if (mentals != null && mentals.Length == NB_MENTAL) _mentals = Copier(mentals);
        }

        /// <summary>Number of stored attack slots shown exactly.</summary>
        public int getCountAttaque() => getCountVisible(_attaques);
        public int getCountDefense() => getCountVisible(_defenses);
        public int getCountPhysique() => getCountVisible(_physiques);
        public int getCountMental() => getCountVisible(_mentals);

        public int getCountVisible(StateAttributePlayer[] attributs) => attributs.Count(u => u.IsVisible);

        /// <summary>Slots shown as a range only (a slot that is also exact counts as exact).</summary>
        public int getCountWithRange(StateAttributePlayer[] attributs) => attributs.Count(u => !u.IsVisible && (u.Min != 0 || u.Max != 0));

        public DisplayCharacteristicsAmountToUnlock getNbAfficheAttaqueFromReput(int reput) => Montant(reput, NB_ATTAQUE);
        public DisplayCharacteristicsAmountToUnlock getNbAfficheDefenseFromReput(int reput) => Montant(reput, NB_DEFENSE);
        public DisplayCharacteristicsAmountToUnlock getNbAffichePhysiqueFromReput(int reput) => Montant(reput, NB_PHYSIQUE);
        public DisplayCharacteristicsAmountToUnlock getNbAfficheMentalFromReput(int reput) => Montant(reput, NB_MENTAL);

        /// <summary>
        /// -1 unlocks every slot. Otherwise the level is reput on a 1-10 scale (a value above 10 is read as a
        /// 0-100 reputation): level/10 of the slots (rounded up) are revealed, half of them exactly (rounded
        /// down) and the rest as a range. Level 10 on 8 slots gives 4 exact and 4 ranges, level 1 one range.
        /// </summary>
        private static DisplayCharacteristicsAmountToUnlock Montant(int reput, int nbSlots)
        {
            if (reput == -1)
                return new DisplayCharacteristicsAmountToUnlock(nbSlots, 0);
            int niveau = reput > 10 ? reput / 10 : reput;
            niveau = System.Math.Max(0, System.Math.Min(10, niveau));
            int reveles = (niveau * nbSlots + 9) / 10;
            int exacts = niveau * nbSlots / 20;
            return new DisplayCharacteristicsAmountToUnlock(exacts, reveles - exacts);
        }

        private static StateAttributePlayer[] Creer(int nb, bool visible)
        {
            var retour = new StateAttributePlayer[nb];
            for (int i = 0; i < nb; i++)
                retour[i] = new StateAttributePlayer(visible);
            return retour;
        }

        private static StateAttributePlayer[] Copier(StateAttributePlayer[] source)
            => source.Select(u => u == null ? new StateAttributePlayer() : new StateAttributePlayer(u.IsVisible, u.Min, u.Max)).ToArray();
    }
}
