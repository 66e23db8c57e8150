/*
 * Builds the display text for one defensive tactic choice. Each typed constructor takes a value
 * from one of five Tactiques_CONSTANTES enums and a gender byte, then looks up the localized name,
 * description, pros and cons and stores the enum's integer in TacticValue. The gender byte becomes
 * a key suffix through Design_SVC.RechercherStringSexe. That suffix is added only to some keys,
 * and which ones varies case by case. Every typed constructor first chains to the parameterless
 * one, so any text its case does not set stays an empty string.
 */
using System;
using LibCONSTANTES.Tactiques;
using LibLOCA;
using LibSVC.Design;

namespace LibMETIER.Tactiques
{
    /// <summary>
    /// Plain holder whose constructors fill it once. All setters are public, so callers can
    /// overwrite any field afterwards.
    /// </summary>
    public class TacticDefInfo
    {
        /// <summary>
        /// Empty strings rather than null are the defaults for text a case leaves out, such as the
        /// pros and cons of the Automatic choices.
        /// </summary>
        public TacticDefInfo()
        {
            Name = string.Empty;
            Description = string.Empty;
            Pros = string.Empty;
            Cons = string.Empty;
        }
       
        /// <summary>
        /// Off-ball screen choices: Automatic fills only the name and description, and the three
        /// switch choices fill all four texts.
        /// </summary>
        public TacticDefInfo(Tactiques_CONSTANTES.OffBallScreenTactic offball, byte gender) : this()
        {
            // The suffix comes once from the gender byte and is reused for every gendered key in
            // the switch below.
            var GenderIdentifier = Design_SVC.RechercherStringSexe(gender);
            switch(offball)
            {
                // Only the description key carries the suffix here, and the pros and cons keep
                // their empty defaults.
                case Tactiques_CONSTANTES.OffBallScreenTactic.Automatic:
                    Name = Localisation.GetStringFromResources("TACTICS_DEF_OFF_BALL_SCREEN_AUTOMATIC_NAME");
                    Description = Localisation.GetStringFromResources("TACTICS_DEF_OFF_BALL_SCREEN_AUTOMATIC_DESCRIPTION" + GenderIdentifier);
                    break;
                // The suffix goes on the description only, and the name, pros and cons keys are
                // shared by both genders.
                case Tactiques_CONSTANTES.OffBallScreenTactic.SwitchAll:
                    Name = Localisation.GetStringFromResources("TACTICS_DEF_OFF_BALL_SCREEN_SWITCHALL_NAME");
                    Description = Localisation.GetStringFromResources("TACTICS_DEF_OFF_BALL_SCREEN_SWITCHALL_DESCRIPTION" + GenderIdentifier);
                    Pros = Localisation.GetStringFromResources("TACTICS_DEF_OFF_BALL_SCREEN_SWITCHALL_POSITIVES");
                    Cons = Localisation.GetStringFromResources("TACTICS_DEF_OFF_BALL_SCREEN_SWITCHALL_NEGATIVES");
                    break;
                // SwitchBigs and SwitchGuards suffix the name, description and cons but not the
                // pros, so the four keys do not all follow one pattern.
                case Tactiques_CONSTANTES.OffBallScreenTactic.SwitchBigs:
                    Name = Localisation.GetStringFromResources("TACTICS_DEF_OFF_BALL_SCREEN_SWITCHBIGS_NAME" + GenderIdentifier);
                    Description = Localisation.GetStringFromResources("TACTICS_DEF_OFF_BALL_SCREEN_SWITCHBIGS_DESCRIPTION" + GenderIdentifier);
                    Pros = Localisation.GetStringFromResources("TACTICS_DEF_OFF_BALL_SCREEN_SWITCHBIGS_POSITIVES");
                    Cons = Localisation.GetStringFromResources("TACTICS_DEF_OFF_BALL_SCREEN_SWITCHBIGS_NEGATIVES" + GenderIdentifier);
                    break;
                case Tactiques_CONSTANTES.OffBallScreenTactic.SwitchGuards:
                    Name = Localisation.GetStringFromResources("TACTICS_DEF_OFF_BALL_SCREEN_SWITCHGUARDS_NAME" + GenderIdentifier);
                    Description = Localisation.GetStringFromResources("TACTICS_DEF_OFF_BALL_SCREEN_SWITCHGUARDS_DESCRIPTION" + GenderIdentifier);
                    Pros = Localisation.GetStringFromResources("TACTICS_DEF_OFF_BALL_SCREEN_SWITCHGUARDS_POSITIVES");
                    Cons = Localisation.GetStringFromResources("TACTICS_DEF_OFF_BALL_SCREEN_SWITCHGUARDS_NEGATIVES" + GenderIdentifier);
                    break;
            }
            // Set after the switch for any value, so a value with no case still gets a number
            // while all four texts stay empty.
            TacticValue = Convert.ToInt32(offball);
		}

        /// <summary>
        /// On-ball screen choices: Automatic fills only the name and description, and GoOver,
        /// GoUnder and the three switch choices fill all four texts.
        /// </summary>
        public TacticDefInfo(Tactiques_CONSTANTES.OnBallScreenTactic onball, byte gender) : this()
        {
            var GenderIdentifier = Design_SVC.RechercherStringSexe(gender);
            switch (onball)
            {
                
                // The name is unsuffixed and the description suffixed, and pros and cons stay
                // empty.
                case Tactiques_CONSTANTES.OnBallScreenTactic.Automatic:
                    Name = Localisation.GetStringFromResources("TACTICS_DEF_ON_BALL_SCREEN_AUTOMATIC_NAME");
                    Description = Localisation.GetStringFromResources("TACTICS_DEF_ON_BALL_SCREEN_AUTOMATIC_DESCRIPTION" + GenderIdentifier);
                    break;
                // GoOver suffixes the description, pros and cons but not the name.
                case Tactiques_CONSTANTES.OnBallScreenTactic.GoOver:
                    Name = Localisation.GetStringFromResources("TACTICS_DEF_ON_BALL_SCREEN_GOOVER_NAME");
                    Description = Localisation.GetStringFromResources("TACTICS_DEF_ON_BALL_SCREEN_GOOVER_DESCRIPTION" + GenderIdentifier);
                    Pros = Localisation.GetStringFromResources("TACTICS_DEF_ON_BALL_SCREEN_GOOVER_POSITIVES" + GenderIdentifier);
                    Cons = Localisation.GetStringFromResources("TACTICS_DEF_ON_BALL_SCREEN_GOOVER_NEGATIVES" + GenderIdentifier);
                    break;
                // GoUnder suffixes the description and pros, but its cons key is shared by both
                // genders.
                case Tactiques_CONSTANTES.OnBallScreenTactic.GoUnder:
                    Name = Localisation.GetStringFromResources("TACTICS_DEF_ON_BALL_SCREEN_GOUNDER_NAME");
                    Description = Localisation.GetStringFromResources("TACTICS_DEF_ON_BALL_SCREEN_GOUNDER_DESCRIPTION" + GenderIdentifier);
                    Pros = Localisation.GetStringFromResources("TACTICS_DEF_ON_BALL_SCREEN_GOUNDER_POSITIVES" + GenderIdentifier);
                    Cons = Localisation.GetStringFromResources("TACTICS_DEF_ON_BALL_SCREEN_GOUNDER_NEGATIVES"); ;
                    break;
                // SwitchAll suffixes only the description, unlike SwitchBigs and SwitchGuards,
                // which also suffix the name and cons.
                case Tactiques_CONSTANTES.OnBallScreenTactic.SwitchAll:
                    Name = Localisation.GetStringFromResources("TACTICS_DEF_ON_BALL_SCREEN_SWITCHALL_NAME");
                    Description = Localisation.GetStringFromResources("TACTICS_DEF_ON_BALL_SCREEN_SWITCHALL_DESCRIPTION" + GenderIdentifier);
                    Pros = Localisation.GetStringFromResources("TACTICS_DEF_ON_BALL_SCREEN_SWITCHALL_POSITIVES");
                    Cons = Localisation.GetStringFromResources("TACTICS_DEF_ON_BALL_SCREEN_SWITCHALL_NEGATIVES");
                    break;
                case Tactiques_CONSTANTES.OnBallScreenTactic.SwitchBigs:
                    Name = Localisation.GetStringFromResources("TACTICS_DEF_ON_BALL_SCREEN_SWITCHBIGS_NAME" + GenderIdentifier);
                    Description = Localisation.GetStringFromResources("TACTICS_DEF_ON_BALL_SCREEN_SWITCHBIGS_DESCRIPTION" + GenderIdentifier);
                    Pros = Localisation.GetStringFromResources("TACTICS_DEF_ON_BALL_SCREEN_SWITCHBIGS_POSITIVES");
                    Cons = Localisation.GetStringFromResources("TACTICS_DEF_ON_BALL_SCREEN_SWITCHBIGS_NEGATIVES" + GenderIdentifier);
                    break;
                case Tactiques_CONSTANTES.OnBallScreenTactic.SwitchGuards:
                    Name = Localisation.GetStringFromResources("TACTICS_DEF_ON_BALL_SCREEN_SWITCHGUARDS_NAME" + GenderIdentifier);
                    Description = Localisation.GetStringFromResources("TACTICS_DEF_ON_BALL_SCREEN_SWITCHGUARDS_DESCRIPTION" + GenderIdentifier);
                    Pros = Localisation.GetStringFromResources("TACTICS_DEF_ON_BALL_SCREEN_SWITCHGUARDS_POSITIVES");
                    Cons = Localisation.GetStringFromResources("TACTICS_DEF_ON_BALL_SCREEN_SWITCHGUARDS_NEGATIVES" + GenderIdentifier);
                    break;
            }
            // Holds the OnBallScreenTactic integer, which may match a number used by another
            // tactic enum.
            TacticValue = Convert.ToInt32(onball);
        }

        /// <summary>
        /// Hedge choices: names never carry the suffix, while every description does.
        /// </summary>
        public TacticDefInfo(Tactiques_CONSTANTES.HedgeTactic hedge, byte gender) : this()
        {
            var GenderIdentifier = Design_SVC.RechercherStringSexe(gender);
            switch (hedge)
            {

                // Automatic is the only hedge choice without pros or cons.
                case Tactiques_CONSTANTES.HedgeTactic.Automatic:
                    Name = Localisation.GetStringFromResources("TACTICS_DEF_HEDGE_AUTOMATIC_NAME");
                    Description = Localisation.GetStringFromResources("TACTICS_DEF_HEDGE_AUTOMATIC_DESCRIPTION" + GenderIdentifier);
                    break;
                // NoHedge, SoftHedge and HardHedge all suffix the description, pros and cons
                // alike.
                case Tactiques_CONSTANTES.HedgeTactic.NoHedge:
                    Name = Localisation.GetStringFromResources("TACTICS_DEF_HEDGE_NOHEDGE_NAME");
                    Description = Localisation.GetStringFromResources("TACTICS_DEF_HEDGE_NOHEDGE_DESCRIPTION" + GenderIdentifier);
                    Pros = Localisation.GetStringFromResources("TACTICS_DEF_HEDGE_NOHEDGE_POSITIVES" + GenderIdentifier); ;
                    Cons = Localisation.GetStringFromResources("TACTICS_DEF_HEDGE_NOHEDGE_NEGATIVES" + GenderIdentifier); ;
                    break;
                case Tactiques_CONSTANTES.HedgeTactic.SoftHedge:
                    Name = Localisation.GetStringFromResources("TACTICS_DEF_HEDGE_SOFTHEDGE_NAME");
                    Description = Localisation.GetStringFromResources("TACTICS_DEF_HEDGE_SOFTHEDGE_DESCRIPTION" + GenderIdentifier);
                    Pros = Localisation.GetStringFromResources("TACTICS_DEF_HEDGE_SOFTHEDGE_POSITIVES" + GenderIdentifier); ;
                    Cons = Localisation.GetStringFromResources("TACTICS_DEF_HEDGE_SOFTHEDGE_NEGATIVES" + GenderIdentifier); ;
                    break;
                case Tactiques_CONSTANTES.HedgeTactic.HardHedge:
                    Name = Localisation.GetStringFromResources("TACTICS_DEF_HEDGE_HARDHEDGE_NAME");
                    Description = Localisation.GetStringFromResources("TACTICS_DEF_HEDGE_HARDHEDGE_DESCRIPTION" + GenderIdentifier);
                    Pros = Localisation.GetStringFromResources("TACTICS_DEF_HEDGE_HARDHEDGE_POSITIVES" + GenderIdentifier);
                    Cons = Localisation.GetStringFromResources("TACTICS_DEF_HEDGE_HARDHEDGE_NEGATIVES" + GenderIdentifier);
                    break;
            }
            // Integer of the HedgeTactic value, set whether or not a case matched.
            TacticValue = Convert.ToInt32(hedge);
        }

        /// <summary>
        /// On-ball pressure choices: every case fills all four texts, with the name unsuffixed and
        /// the other three suffixed. There is no Automatic case here, so a value outside the four
        /// cases leaves every text empty.
        /// </summary>
        public TacticDefInfo(Tactiques_CONSTANTES.OnBallPressureTactic onball, byte gender) : this()
        {
            var GenderIdentifier = Design_SVC.RechercherStringSexe(gender);
            switch (onball)
            {
                // Gap, Moderate, Tight and Smother differ only in the key stem, such as GAP or
                // TIGHT.
                case Tactiques_CONSTANTES.OnBallPressureTactic.Gap:
                    Name = Localisation.GetStringFromResources("TACTICS_DEF_ONBALLPRESSURE_GAP_NAME");
                    Description = Localisation.GetStringFromResources("TACTICS_DEF_ONBALLPRESSURE_GAP_DESCRIPTION" + GenderIdentifier);
                    Pros = Localisation.GetStringFromResources("TACTICS_DEF_ONBALLPRESSURE_GAP_POSITIVES" + GenderIdentifier);
                    Cons = Localisation.GetStringFromResources("TACTICS_DEF_ONBALLPRESSURE_GAP_NEGATIVES" + GenderIdentifier);
                    break;
                case Tactiques_CONSTANTES.OnBallPressureTactic.Moderate:
                    Name = Localisation.GetStringFromResources("TACTICS_DEF_ONBALLPRESSURE_MODERATE_NAME");
                    Description = Localisation.GetStringFromResources("TACTICS_DEF_ONBALLPRESSURE_MODERATE_DESCRIPTION" + GenderIdentifier);
                    Pros = Localisation.GetStringFromResources("TACTICS_DEF_ONBALLPRESSURE_MODERATE_POSITIVES" + GenderIdentifier);
                    Cons = Localisation.GetStringFromResources("TACTICS_DEF_ONBALLPRESSURE_MODERATE_NEGATIVES" + GenderIdentifier);
                    break;
                case Tactiques_CONSTANTES.OnBallPressureTactic.Tight:
                    Name = Localisation.GetStringFromResources("TACTICS_DEF_ONBALLPRESSURE_TIGHT_NAME");
                    Description = Localisation.GetStringFromResources("TACTICS_DEF_ONBALLPRESSURE_TIGHT_DESCRIPTION" + GenderIdentifier);
                    Pros = Localisation.GetStringFromResources("TACTICS_DEF_ONBALLPRESSURE_TIGHT_POSITIVES" + GenderIdentifier);
                    Cons = Localisation.GetStringFromResources("TACTICS_DEF_ONBALLPRESSURE_TIGHT_NEGATIVES" + GenderIdentifier);
                    break;
                case Tactiques_CONSTANTES.OnBallPressureTactic.Smother:
                    Name = Localisation.GetStringFromResources("TACTICS_DEF_ONBALLPRESSURE_SMOTHER_NAME");
                    Description = Localisation.GetStringFromResources("TACTICS_DEF_ONBALLPRESSURE_SMOTHER_DESCRIPTION" + GenderIdentifier);
                    Pros = Localisation.GetStringFromResources("TACTICS_DEF_ONBALLPRESSURE_SMOTHER_POSITIVES" + GenderIdentifier);
                    Cons = Localisation.GetStringFromResources("TACTICS_DEF_ONBALLPRESSURE_SMOTHER_NEGATIVES" + GenderIdentifier);
                    break;
            }
            // Integer of the OnBallPressureTactic value.
            TacticValue = Convert.ToInt32(onball);
        }

        /// <summary>
        /// Off-ball pressure choices follow the same pattern as on-ball pressure, with DenyBall in
        /// place of Smother and OFFBALLPRESSURE as the key prefix.
        /// </summary>
        public TacticDefInfo(Tactiques_CONSTANTES.OffBallPressureTactic offball, byte gender) : this()
        {
            var GenderIdentifier = Design_SVC.RechercherStringSexe(gender);
            switch (offball)
            {
                case Tactiques_CONSTANTES.OffBallPressureTactic.Gap:
                    Name = Localisation.GetStringFromResources("TACTICS_DEF_OFFBALLPRESSURE_GAP_NAME");
                    Description = Localisation.GetStringFromResources("TACTICS_DEF_OFFBALLPRESSURE_GAP_DESCRIPTION" + GenderIdentifier);
                    Pros = Localisation.GetStringFromResources("TACTICS_DEF_OFFBALLPRESSURE_GAP_POSITIVES" + GenderIdentifier);
                    Cons = Localisation.GetStringFromResources("TACTICS_DEF_OFFBALLPRESSURE_GAP_NEGATIVES" + GenderIdentifier);
                    break;
                case Tactiques_CONSTANTES.OffBallPressureTactic.Moderate:
                    Name = Localisation.GetStringFromResources("TACTICS_DEF_OFFBALLPRESSURE_MODERATE_NAME");
                    Description = Localisation.GetStringFromResources("TACTICS_DEF_OFFBALLPRESSURE_MODERATE_DESCRIPTION" + GenderIdentifier);
                    Pros = Localisation.GetStringFromResources("TACTICS_DEF_OFFBALLPRESSURE_MODERATE_POSITIVES" + GenderIdentifier);
                    Cons = Localisation.GetStringFromResources("TACTICS_DEF_OFFBALLPRESSURE_MODERATE_NEGATIVES" + GenderIdentifier);
                    break;
                case Tactiques_CONSTANTES.OffBallPressureTactic.Tight:
                    Name = Localisation.GetStringFromResources("TACTICS_DEF_OFFBALLPRESSURE_TIGHT_NAME");
                    Description = Localisation.GetStringFromResources("TACTICS_DEF_OFFBALLPRESSURE_TIGHT_DESCRIPTION" + GenderIdentifier);
                    Pros = Localisation.GetStringFromResources("TACTICS_DEF_OFFBALLPRESSURE_TIGHT_POSITIVES" + GenderIdentifier);
                    Cons = Localisation.GetStringFromResources("TACTICS_DEF_OFFBALLPRESSURE_TIGHT_NEGATIVES" + GenderIdentifier);
                    break;
                // DenyBall has its own key stem and, like the other cases here, suffixes
                // everything except the name.
                case Tactiques_CONSTANTES.OffBallPressureTactic.DenyBall:
                    Name = Localisation.GetStringFromResources("TACTICS_DEF_OFFBALLPRESSURE_DENYBALL_NAME");
                    Description = Localisation.GetStringFromResources("TACTICS_DEF_OFFBALLPRESSURE_DENYBALL_DESCRIPTION" + GenderIdentifier);
                    Pros = Localisation.GetStringFromResources("TACTICS_DEF_OFFBALLPRESSURE_DENYBALL_POSITIVES" + GenderIdentifier);
                    Cons = Localisation.GetStringFromResources("TACTICS_DEF_OFFBALLPRESSURE_DENYBALL_NEGATIVES" + GenderIdentifier);
                    break;
            }
           TacticValue = Convert.ToInt32(offball);
        }

        /// <summary>
        /// Localized label, left empty when the constructor's switch has no case for the value.
        /// </summary>
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Empty for the Automatic choices of the screen and hedge enums, and for any value no case
        /// covers.
        /// </summary>
        public string Pros { get; set; }
        public string Cons { get; set; }
        /// <summary>
        /// Integer form of whichever enum the constructor got. The enum type itself is not kept, so
        /// the same number can stand for different tactics in different families.
        /// </summary>
        public int TacticValue { get; set; }
    }
}
