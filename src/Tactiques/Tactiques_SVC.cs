/*
 * Builds and checks basketball team lineups and their tactics for simulated matches, and turns
 * tactic enum values into localized names, descriptions and tooltips. The main path is
 * CreerComposition. It resolves the team and the competition, then picks a formation and a lineup
 * from the roster through CreerCompositionAPartirDesJoueurs while keeping to nationality quotas.
 * It then gives out roles with CreerLesRoles and playing times with CreerLesTempsDeJeu, may
 * persist the result, and lends spare players to associated teams. Playing time is held in
 * milliseconds throughout; Poste 1 to 5 mark starters, 6 the bench and 7 the rest of the roster.
 * Shared state comes from Partie_Memoire (current date, the user's team ids, the random generator)
 * and from the database reached through Tactiques_DAO or a SQLite connection.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using LibBDD;
using LibCONSTANTES.Systemes;
using LibCONSTANTES.Tactiques;
using LibDAO.Tactiques;
using LibLOCA;
using LibMEMOIRE.Partie;
using LibMETIER.Calendrier;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Amicaux;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Equipes;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Equipes.Nationales;
using LibMETIER.Geographie;
using LibMETIER.Joueurs;
using LibMETIER.Matchs;
using LibMETIER.Tactiques;
using LibSVC.Competitions;
using LibSVC.Competitions.Clubs;
using LibSVC.Design;
using LibSVC.Equipes;
using LibSVC.Geographie;
using LibSVC.Joueurs;
using LibSVC.Messageries;
using LibTRANSVERSE.Helper;

namespace LibSVC.Tactiques
{
	/// <summary>
	/// Stateless service: every member is static, and the only field is the constant-like class
	/// label used when logging.
	/// </summary>
	public class Tactiques_SVC
	{
		/// <summary>
		/// Label placed before the method name returned by MethodInfoHelper in every
		/// Monitoring.Exception context string, joined by " &gt; ".
		/// </summary>
		private static string nomClasse = "tactique_service";

		/// <summary>
		/// Builds the resource key from a prefix for each rebound tactic plus the gender suffix
		/// from Design_SVC.RechercherStringSexe, so every description has one resource per gender
		/// variant. An enum value outside the three handled ones returns an empty string without
		/// any lookup.
		/// </summary>
		public static string GetDescriptionForTactic(Tactiques_CONSTANTES.OffensiveRebounds rebounds, byte gender)
		{
			string text = Design_SVC.RechercherStringSexe(gender);
			return rebounds switch
			{
				Tactiques_CONSTANTES.OffensiveRebounds.Backcourt => Localisation.GetStringFromResources("TACTICS_OFF_REBOUNDS_BACK" + text), 
				Tactiques_CONSTANTES.OffensiveRebounds.Default => Localisation.GetStringFromResources("TACTICS_OFF_REBOUNDS_DEFAULT" + text), 
				Tactiques_CONSTANTES.OffensiveRebounds.All => Localisation.GetStringFromResources("TACTICS_OFF_REBOUNDS_MAX" + text), 
				_ => string.Empty, 
			};
		}

		/// <summary>
		/// Names use a single key with no gender suffix, unlike the descriptions; unhandled values
		/// give an empty string.
		/// </summary>
		public static string GetNameForTactic(Tactiques_CONSTANTES.OffensiveRebounds rebounds)
		{
			return rebounds switch
			{
				Tactiques_CONSTANTES.OffensiveRebounds.Backcourt => Localisation.GetStringFromResources("TACTICS_OFF_REBOUNDS_BACK_NAME"), 
				Tactiques_CONSTANTES.OffensiveRebounds.Default => Localisation.GetStringFromResources("TACTICS_OFF_REBOUNDS_DEFAULT_NAME"), 
				Tactiques_CONSTANTES.OffensiveRebounds.All => Localisation.GetStringFromResources("TACTICS_OFF_REBOUNDS_MAX_NAME"), 
				_ => string.Empty, 
			};
		}

		/// <summary>
		/// Same pattern as the rebound description: a prefix per distance plus the gender suffix,
		/// and an empty string for unhandled values.
		/// </summary>
		public static string GetDescriptionForTactic(Tactiques_CONSTANTES.DistanceShots distance, byte gender)
		{
			string text = Design_SVC.RechercherStringSexe(gender);
			return distance switch
			{
				Tactiques_CONSTANTES.DistanceShots.Close => Localisation.GetStringFromResources("TACTICS_OFF_DISTANCE_CLOSE" + text), 
				Tactiques_CONSTANTES.DistanceShots.Default => Localisation.GetStringFromResources("TACTICS_OFF_DISTANCE_DEFAULT" + text), 
				Tactiques_CONSTANTES.DistanceShots.Far => Localisation.GetStringFromResources("TACTICS_OFF_DISTANCE_FAR" + text), 
				_ => string.Empty, 
			};
		}

		public static string GetNameForTactic(Tactiques_CONSTANTES.DistanceShots distance)
		{
			return distance switch
			{
				Tactiques_CONSTANTES.DistanceShots.Close => Localisation.GetStringFromResources("TACTICS_OFF_DISTANCE_CLOSE_NAME"), 
				Tactiques_CONSTANTES.DistanceShots.Default => Localisation.GetStringFromResources("TACTICS_OFF_DISTANCE_DEFAULT_NAME"), 
				Tactiques_CONSTANTES.DistanceShots.Far => Localisation.GetStringFromResources("TACTICS_OFF_DISTANCE_FAR_NAME"), 
				_ => string.Empty, 
			};
		}

		/// <summary>
		/// Only FourOut and Default have texts. Formation names, descriptions and pros all carry
		/// the gender suffix, unlike the pace and rebound names. Any other formation value returns
		/// an empty string.
		/// </summary>
		public static string GetDescriptionForTactic(Tactiques_CONSTANTES.OffenseFormation formation, byte gender)
		{
			string text = Design_SVC.RechercherStringSexe(gender);
			if (formation != 0 && formation == Tactiques_CONSTANTES.OffenseFormation.FourOut)
			{
				return Localisation.GetStringFromResources("TACTICS_OFF_FORMATION_4OUT_DESCRIPTION" + text);
			}
			if (formation == Tactiques_CONSTANTES.OffenseFormation.Default)
			{
				return Localisation.GetStringFromResources("TACTICS_OFF_FORMATION_DEFAULT_DESCRIPTION" + text);
			}
			return string.Empty;
		}

		public static string GetNameForTactic(Tactiques_CONSTANTES.OffenseFormation formation, byte gender)
		{
			string text = Design_SVC.RechercherStringSexe(gender);
			if (formation != 0 && formation == Tactiques_CONSTANTES.OffenseFormation.FourOut)
			{
				return Localisation.GetStringFromResources("TACTICS_OFF_FORMATION_4OUT_NAME" + text);
			}
			if (formation == Tactiques_CONSTANTES.OffenseFormation.Default)
			{
				return Localisation.GetStringFromResources("TACTICS_OFF_FORMATION_DEFAULT_NAME" + text);
			}
			return string.Empty;
		}

		/// <summary>
		/// Returns one combined pros text for each formation. GetProsConsForTactic for pace below
		/// follows the same pattern with its own keys.
		/// </summary>
		public static string GetProsConsForTactic(Tactiques_CONSTANTES.OffenseFormation formation, byte gender)
		{
			string text = Design_SVC.RechercherStringSexe(gender);
			if (formation != 0 && formation == Tactiques_CONSTANTES.OffenseFormation.FourOut)
			{
				return Localisation.GetStringFromResources("TACTICS_OFF_FORMATION_4OUT_PROS" + text);
			}
			if (formation == Tactiques_CONSTANTES.OffenseFormation.Default)
			{
				return Localisation.GetStringFromResources("TACTICS_OFF_FORMATION_DEFAULT_PROS" + text);
			}
			return string.Empty;
		}

		/// <summary>
		/// Three pace levels map to description keys with the gender suffix; unhandled values give
		/// an empty string.
		/// </summary>
		public static string GetDescriptionForTactic(Tactiques_CONSTANTES.OffensePace pace, byte gender)
		{
			string text = Design_SVC.RechercherStringSexe(gender);
			return pace switch
			{
				Tactiques_CONSTANTES.OffensePace.Slow => Localisation.GetStringFromResources("TACTICS_OFF_PACE_SLOW_DESCRIPTION" + text), 
				Tactiques_CONSTANTES.OffensePace.Average => Localisation.GetStringFromResources("TACTICS_OFF_PACE_AVERAGE_DESCRIPTION" + text), 
				Tactiques_CONSTANTES.OffensePace.Fast => Localisation.GetStringFromResources("TACTICS_OFF_PACE_FAST_DESCRIPTION" + text), 
				_ => string.Empty, 
			};
		}

		public static string GetNameForTactic(Tactiques_CONSTANTES.OffensePace pace)
		{
			return pace switch
			{
				Tactiques_CONSTANTES.OffensePace.Slow => Localisation.GetStringFromResources("TACTICS_OFF_PACE_SLOW_NAME"), 
				Tactiques_CONSTANTES.OffensePace.Average => Localisation.GetStringFromResources("TACTICS_OFF_PACE_AVERAGE_NAME"), 
				Tactiques_CONSTANTES.OffensePace.Fast => Localisation.GetStringFromResources("TACTICS_OFF_PACE_FAST_NAME"), 
				_ => string.Empty, 
			};
		}

		/// <summary>
		/// Unlike GetNameForTactic for pace, this text varies by gender.
		/// </summary>
		public static string GetProsConsForTactic(Tactiques_CONSTANTES.OffensePace pace, byte gender)
		{
			string text = Design_SVC.RechercherStringSexe(gender);
			return pace switch
			{
				Tactiques_CONSTANTES.OffensePace.Slow => Localisation.GetStringFromResources("TACTICS_OFF_PACE_SLOW_PROCONS" + text), 
				Tactiques_CONSTANTES.OffensePace.Average => Localisation.GetStringFromResources("TACTICS_OFF_PACE_AVERAGE_PROCONS" + text), 
				Tactiques_CONSTANTES.OffensePace.Fast => Localisation.GetStringFromResources("TACTICS_OFF_PACE_FAST_PROCONS" + text), 
				_ => string.Empty, 
			};
		}

		/// <summary>
		/// Keys are numbered 1 to 3 in the order GetTheBall, SimpleShots, TakeNoPainIn3Pts, and
		/// each carries the gender suffix. Other values give an empty string.
		/// </summary>
		public static string GetNameForTactic(Tactiques_CONSTANTES.PlayerShotTactic authorization, byte gender)
		{
			string text = Design_SVC.RechercherStringSexe(gender);
			return authorization switch
			{
				Tactiques_CONSTANTES.PlayerShotTactic.GetTheBall => Localisation.GetStringFromResources("TACTICS_OFF_PLAYER_SHOT_AUTHORIZATION_1" + text), 
				Tactiques_CONSTANTES.PlayerShotTactic.SimpleShots => Localisation.GetStringFromResources("TACTICS_OFF_PLAYER_SHOT_AUTHORIZATION_2" + text), 
				Tactiques_CONSTANTES.PlayerShotTactic.TakeNoPainIn3Pts => Localisation.GetStringFromResources("TACTICS_OFF_PLAYER_SHOT_AUTHORIZATION_3" + text), 
				_ => string.Empty, 
			};
		}

		/// <summary>
		/// Defense names have no gender variant. ZonePress uses a key outside the NEWSYS_ family,
		/// and unhandled defense types give an empty string.
		/// </summary>
		public static string GetNameForDefense(Defenses_CONSTANTES.DefenseType defense)
		{
			return defense switch
			{
				Defenses_CONSTANTES.DefenseType.OneOnOne => Localisation.GetStringFromResources("NEWSYS_INDIV_DEMI"), 
				Defenses_CONSTANTES.DefenseType.IndividualWholeCourt => Localisation.GetStringFromResources("NEWSYS_INDIV_TOUT"), 
				Defenses_CONSTANTES.DefenseType.ZoneMatch2_3 => Localisation.GetStringFromResources("NEWSYS_ZONE_23"), 
				Defenses_CONSTANTES.DefenseType.ZoneMatch3_2 => Localisation.GetStringFromResources("NEWSYS_ZONE_32"), 
				Defenses_CONSTANTES.DefenseType.ZoneMatch1_3_1 => Localisation.GetStringFromResources("NEWSYS_ZONE_131"), 
				Defenses_CONSTANTES.DefenseType.ZonePress => Localisation.GetStringFromResources("ZONE_PRESS"), 
				_ => string.Empty, 
			};
		}

		/// <summary>
		/// Each of these overloads hands the value and gender to the TacticDefInfo constructor for
		/// that enum type. GetAllTacticDescriptions relies on the overloads to reach the right
		/// constructor, and GetTooltipForTactic later reads Name, Description, Pros and Cons from
		/// the result.
		/// </summary>
		public static TacticDefInfo GetLocalizationTactic(Tactiques_CONSTANTES.OffBallScreenTactic tactic, byte gender)
		{
			return new TacticDefInfo(tactic, gender);
		}

		public static TacticDefInfo GetLocalizationTactic(Tactiques_CONSTANTES.OnBallScreenTactic tactic, byte gender)
		{
			return new TacticDefInfo(tactic, gender);
		}

		public static TacticDefInfo GetLocalizationTactic(Tactiques_CONSTANTES.HedgeTactic tactic, byte gender)
		{
			return new TacticDefInfo(tactic, gender);
		}

		public static TacticDefInfo GetLocalizationTactic(Tactiques_CONSTANTES.OnBallPressureTactic tactic, byte gender)
		{
			return new TacticDefInfo(tactic, gender);
		}

		public static TacticDefInfo GetLocalizationTactic(Tactiques_CONSTANTES.OffBallPressureTactic tactic, byte gender)
		{
			return new TacticDefInfo(tactic, gender);
		}

		/// <summary>
		/// Only the runtime enum type of type matters, not its value: a HedgeTactic of any value
		/// returns one TacticDefInfo for each HedgeTactic member, in the order Enum.GetValues
		/// gives. An enum of any other type, or null, fails every test and returns an empty list.
		/// </summary>
		public static List<TacticDefInfo> GetAllTacticDescriptions(Enum type, byte gender)
		{
			List<TacticDefInfo> list = new List<TacticDefInfo>();
			if (type is Tactiques_CONSTANTES.OnBallPressureTactic)
			{
				Tactiques_CONSTANTES.OnBallPressureTactic[] enumValues = (Tactiques_CONSTANTES.OnBallPressureTactic[])Enum.GetValues(typeof(Tactiques_CONSTANTES.OnBallPressureTactic));
				for (int i = 0; i < enumValues.Length; i++)
				{
					Tactiques_CONSTANTES.OnBallPressureTactic pt = enumValues[i];
					list.Add(GetLocalizationTactic(pt, gender));
				}
			}
			else if (type is Tactiques_CONSTANTES.OffBallPressureTactic)
			{
				Tactiques_CONSTANTES.OffBallPressureTactic[] enumValues = (Tactiques_CONSTANTES.OffBallPressureTactic[])Enum.GetValues(typeof(Tactiques_CONSTANTES.OffBallPressureTactic));
				for (int i = 0; i < enumValues.Length; i++)
				{
					Tactiques_CONSTANTES.OffBallPressureTactic pt2 = enumValues[i];
					list.Add(GetLocalizationTactic(pt2, gender));
				}
			}
			else if (type is Tactiques_CONSTANTES.OnBallScreenTactic)
			{
				Tactiques_CONSTANTES.OnBallScreenTactic[] enumValues = (Tactiques_CONSTANTES.OnBallScreenTactic[])Enum.GetValues(typeof(Tactiques_CONSTANTES.OnBallScreenTactic));
				for (int i = 0; i < enumValues.Length; i++)
				{
					Tactiques_CONSTANTES.OnBallScreenTactic idstringTexte = enumValues[i];
					list.Add(GetLocalizationTactic(idstringTexte, gender));
				}
			}
			else if (type is Tactiques_CONSTANTES.OffBallScreenTactic)
			{
				Tactiques_CONSTANTES.OffBallScreenTactic[] enumValues = (Tactiques_CONSTANTES.OffBallScreenTactic[])Enum.GetValues(typeof(Tactiques_CONSTANTES.OffBallScreenTactic));
				for (int i = 0; i < enumValues.Length; i++)
				{
					Tactiques_CONSTANTES.OffBallScreenTactic tactic = enumValues[i];
					list.Add(GetLocalizationTactic(tactic, gender));
				}
			}
			else if (type is Tactiques_CONSTANTES.HedgeTactic)
			{
				Tactiques_CONSTANTES.HedgeTactic[] enumValues = (Tactiques_CONSTANTES.HedgeTactic[])Enum.GetValues(typeof(Tactiques_CONSTANTES.HedgeTactic));
				for (int i = 0; i < enumValues.Length; i++)
				{
					Tactiques_CONSTANTES.HedgeTactic tactic2 = enumValues[i];
					list.Add(GetLocalizationTactic(tactic2, gender));
				}
			}
			return list;
		}

		/// <summary>
		/// Produces the engine's markup: a bold name, two &lt;BR&gt; breaks, then the description.
		/// Pros and cons are each added after another double break only when they are non-null and
		/// non-empty, so a tactic with no cons ends right after its pros. info itself must not be
		/// null.
		/// </summary>
		public static string GetTooltipForTactic(TacticDefInfo info)
		{
			return "<BOLD>" + info.Name + "</BOLD><BR><BR>" + info.Description + ((info.Pros != null && info.Pros.Length > 0) ? ("<BR><BR>" + info.Pros) : string.Empty) + ((info.Cons != null && info.Cons.Length > 0) ? ("<BR><BR>" + info.Cons) : string.Empty);
		}

		/// <summary>
		/// In FourOut the fourth position is shown as 3. This matches the lineup builder, which
		/// fills slot 4 from players rated 100 at position 3. For example (FourOut, 4) gives 3,
		/// while (FourOut, 5) and every Default position come back unchanged.
		/// </summary>
		public static byte GetPositionToDisplay(Tactiques_CONSTANTES.OffenseFormation formation, byte position)
		{
			switch (formation)
			{
			case Tactiques_CONSTANTES.OffenseFormation.Default:
				return position;
			case Tactiques_CONSTANTES.OffenseFormation.FourOut:
				if (position == 4)
				{
					return 3;
				}
				return position;
			default:
				return position;
			}
		}

		/// <summary>
		/// Loads a team's tactics and brings the per-player entries in line with the current
		/// roster, writing any change back through Tactiques_DAO. Returns null when nothing is
		/// stored and create_if_null is false. An exception is logged and whatever tacticsTeam
		/// holds at that moment is returned.
		/// </summary>
		public static TacticsTeam RechercherLesTactiquesDeLEquipe(int id_equipe, bool create_if_null, List<Joueur> playersToUse = null)
		{
			TacticsTeam tacticsTeam = Tactiques_DAO.RechercherLesTactiquesDeLEquipe(id_equipe);
			try
			{
				Equipe equipe = Equipes_SVC.RechercherEquipeParId(id_equipe);
				List<Joueur> list = playersToUse;
				// A caller-supplied list is used as is. Only a list fetched here is completed with
				// youth and reserve players, and only for a club.
				if (playersToUse == null)
				{
					list = Joueurs_SVC.RechercherJoueursEquipe(equipe.IdEquipe);
					if (equipe is EquipeClub)
					{
						EquipesClubs_SVC.CompleterLesJoueursAvecLesEspoirsEtLesReserves(list, (EquipeClub)equipe);
					}
				}
				// A fresh record gets one default IndividualOffensiveTacticsPlayer for each roster
				// player, keyed by player id, and is then persisted in a single call.
				if (tacticsTeam == null && create_if_null)
				{
					tacticsTeam = new TacticsTeam(id_equipe);
					for (int i = 0; i < list.Count; i++)
					{
						tacticsTeam.IndividualTactics.Add(list[i].EtatCivil.IdJoueur, new IndividualOffensiveTacticsPlayer(list[i].EtatCivil.IdJoueur, id_equipe));
					}
					Tactiques_DAO.PersisterLesTactiques(tacticsTeam);
				}
				else if (tacticsTeam != null)
				{
					// Players who joined since the last save get a default entry, which is
					// persisted on its own before being added in memory.
					for (int j = 0; j < list.Count; j++)
					{
						if (!tacticsTeam.IndividualTactics.ContainsKey(list[j].EtatCivil.IdJoueur))
						{
							IndividualOffensiveTacticsPlayer individualOffensiveTacticsPlayer = new IndividualOffensiveTacticsPlayer(list[j].EtatCivil.IdJoueur, id_equipe);
							Tactiques_DAO.PersisterTactique(individualOffensiveTacticsPlayer);
							tacticsTeam.IndividualTactics.Add(individualOffensiveTacticsPlayer.IdJoueur, individualOffensiveTacticsPlayer);
						}
					}
					// Stale keys are gathered first and removed in a second loop, so the
					// collection is not modified while it is being enumerated.
					List<int> list2 = new List<int>();
					foreach (KeyValuePair<int, IndividualOffensiveTacticsPlayer> individualTactic in tacticsTeam.IndividualTactics)
					{
						Joueur item = Joueurs_SVC.RechercherJoueurParId(individualTactic.Key);
						// An entry is stale when its id no longer resolves to a player, or when
						// List.Contains does not find that Joueur in the roster. Contains relies
						// on Joueur's equality.
						if (item == null || !list.Contains(item))
						{
							list2.Add(individualTactic.Key);
						}
					}
					foreach (int item2 in list2)
					{
						tacticsTeam.IndividualTactics.Remove(item2);
						Tactiques_DAO.SupprimerTactiqueIndividuelle(item2, id_equipe);
					}
					// The whole record is saved again, even when no entry was added or removed.
					Tactiques_DAO.PersisterLesTactiques(tacticsTeam);
				}
			}
			catch (Exception e)
			{
				Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("RechercherLesTactiquesDeLEquipe"), Partie_Memoire.DateActuelle);
			}
			return tacticsTeam;
		}

		/// <summary>
		/// A positive id_equipe limits the deletion to that team's row. Zero or a negative id uses
		/// the DAO overload that takes only the player id.
		/// </summary>
		public static void SupprimerTactiqueIndividuelle(int idj, int id_equipe = 0)
		{
			if (id_equipe > 0)
			{
				Tactiques_DAO.SupprimerTactiqueIndividuelle(idj, id_equipe);
			}
			else
			{
				Tactiques_DAO.SupprimerTactiqueIndividuelle(idj);
			}
		}

		public static void PersisterTactiques(TacticsTeam tactiqueEquipe, bool persist_only_collective = false)
		{
			Tactiques_DAO.PersisterLesTactiques(tactiqueEquipe, persist_only_collective);
		}

		public static void PersisterTactique(IndividualOffensiveTacticsPlayer tactique)
		{
			Tactiques_DAO.PersisterTactique(tactique);
		}

		/// <summary>
		/// Wraps the values in a CompositionEquipe before persisting. poste is cast to byte, so in
		/// the default unchecked context any value above 255 wraps.
		/// </summary>
		public static void PersisterComposition(int id_joueur, int poste, int id_equipe, Tactiques_CONSTANTES.OffenseFormation formation, byte temps_jeu, byte role)
		{
			Tactiques_DAO.PersisterComposition(new CompositionEquipe(id_equipe, id_joueur, temps_jeu, formation, (byte)poste, role));
		}

		public static void PersisterLesCompositions(List<CompositionEquipe> composition)
		{
			Tactiques_DAO.PersisterCompositions(composition);
		}

		public static void PersisterComposition(CompositionEquipe composition)
		{
			Tactiques_DAO.PersisterComposition(composition);
		}

		public static void SupprimerLaCompositionDUneEquipe(int id_equipe)
		{
			Tactiques_DAO.SupprimerLaCompositionDUneEquipe(id_equipe);
		}

		public static void SupprimerLaCompositionPourUnJoueur(int idj, int id_equipe = 0)
		{
			Tactiques_DAO.SupprimerLaCompositionPourUnJoueur(idj, id_equipe);
		}

		public static List<CompositionEquipe> RechercherLesCompositionsDeLEquipe(int _idt)
		{
			return Tactiques_DAO.RechercherLesJoueursDeLaComposition(_idt);
		}

		/// <summary>
		/// Builds a lineup with roles and playing times for id_equipe before game. It returns one
		/// CompositionEquipe for each roster player and passes the chosen formation back through
		/// the out parameter. On an exception the error is logged and the list built so far is
		/// returned, possibly empty. When persister is true, the stored lineup is replaced.
		/// </summary>
		public static List<CompositionEquipe> CreerComposition(int id_equipe, CalendrierMatch game, bool persister, out Tactiques_CONSTANTES.OffenseFormation formation, bool only_minutes = false)
		{
			formation = Tactiques_CONSTANTES.OffenseFormation.Default;
			List<CompositionEquipe> result = new List<CompositionEquipe>();
			try
			{
				// Item1 is the SQLite connection handed to the builders. Item2 says whether this
				// call must reset the connection at the end, which happens only on the success
				// path.
				DatabaseInfos tuple = Connexion_Bdd.getCurrentSQLiteConnection();
				Equipe equipe = Equipes_SVC.RechercherEquipeParId(id_equipe);
				Competition competition = Competitions_SVC.RechercherCompetitionDepuisLesParametres(game.IdCompetition, game.Type_competition, 0, equipe.Sexe);
				// Friendlies, and ad hoc games where both the match id and the competition id are
				// zero, take their period rules from elsewhere. A club with a league copies
				// quarter length and count from it; anything else gets 4 quarters of 10 minutes. A
				// club whose league id is set but not found keeps the values the competition
				// already had.
				if (competition is CompetitionAmicale || (game.IdMatch == 0 && game.IdCompetition == 0))
				{
					if (equipe is EquipeClub && ((EquipeClub)equipe).ChampionnatId > 0)
					{
						Competition competition2 = CompetitionsClubs_SVC.RechercherCompetitionParId(((EquipeClub)equipe).ChampionnatId);
						if (competition2 != null)
						{
							competition.Regles.QuartTempsDuree = competition2.Regles.QuartTempsDuree;
							competition.Regles.NbQuartTemps = competition2.Regles.NbQuartTemps;
						}
					}
					else
					{
						competition.Regles.QuartTempsDuree = 10;
						competition.Regles.NbQuartTemps = 4;
					}
				}
				if (equipe != null && equipe is EquipeClub)
				{
					result = CreerCompositionClub((EquipeClub)equipe, tuple.Item1, competition, game, persister, out formation);
				}
				else if (equipe != null && equipe is EquipeNationale)
				{
					result = CreerCompositionNationale((EquipeNationale)equipe, tuple.Item1, competition, game, persister, out formation);
				}
				// Roles and minutes are computed only when more than four players are outside
				// Poste 7, meaning at least a full five. The lineup is persisted only inside this
				// branch, after the minutes are set.
				if (result.Count((CompositionEquipe u) => u.Poste != 7) > 4)
				{
					CreerLesRoles(result);
					// array[0] is the mean player average and array[1] the mean absolute
					// deviation, both taken over every entry, Poste 7 included.
					double[] array = CalculerMoyenneComposition(result);
					CreerLesTempsDeJeu(result, equipe, competition, array[0], array[1], forcer_temps_de_jeu: true, only_minutes);
					if (persister)
					{
						PersisterLesCompositions(result);
					}
				}
				// Club teams other than the user's club and national team lend out unused players
				// during club competitions. The team's own Poste 7 players are ranked by
				// EtatCivil.Moyenne and the best one is kept, since the loop starts at index 1.
				// Each of the others goes to the TypeAssociation 1 team with the smallest AgeMax
				// above the player's age, or else to the first TypeAssociation 2 team.
				if (competition is CompetitionClub && id_equipe != Partie_Memoire.Equipe_id && id_equipe != Partie_Memoire.EquipeNationaleId)
				{
					List<Joueur> list = result.Where((CompositionEquipe u) => u.Poste == 7 && u.JoueurObjetMatch.ObjetJoueur.EtatCivil.IdEquipe == id_equipe).OrderByDescending((CompositionEquipe u) => u.JoueurObjetMatch.ObjetJoueur.EtatCivil.Moyenne).Select((CompositionEquipe u) => u.JoueurObjetMatch.ObjetJoueur)
						.ToList();
					EquipeClub equipeClub = null;
					EquipeAssociee equipeAssociee = equipe.EquipesAssociees.Where((EquipeAssociee u) => u.TypeAssociation == 2).FirstOrDefault();
					if (equipeAssociee != null)
					{
						equipeClub = EquipesClubs_SVC.RechercherEquipeParId(equipeAssociee.IdEquipe);
					}
					for (int i = 1; i < list.Count; i++)
					{
						// With associated teams capped at 18 and 21, a 17-year-old goes to the 18
						// team and a 20-year-old to the 21 team. A 22-year-old falls back to
						// equipeClub, or stays put when there is none.
						EquipeAssociee equipeAssociee2 = equipe.EquipesAssociees.Where((EquipeAssociee u) => u.TypeAssociation == 1 && u.AgeMax > list[i].EtatCivil.Age).OrderBy((EquipeAssociee u) => u.AgeMax).FirstOrDefault();
						if (equipeAssociee2 != null)
						{
							MettreUnJoueurADispositionDUneEquipe(list[i], equipeAssociee2.IdEquipe);
						}
						else if (equipeClub != null)
						{
							MettreUnJoueurADispositionDUneEquipe(list[i], equipeClub.IdEquipe);
						}
					}
					// Players of this team who got minutes in this lineup but are still marked as
					// lent elsewhere are called back by setting their disposition to 0.
					List<Joueur> list2 = (from u in result
						where u.Poste != 7 && u.JoueurObjetMatch.ObjetJoueur.EtatCivil.IdEquipe == id_equipe && u.TempsJeu > 0 && u.JoueurObjetMatch.ObjetJoueur.EtatCivil.IdEquipeDisposition > 0
						select u.JoueurObjetMatch.ObjetJoueur).ToList();
					for (int j = 0; j < list2.Count; j++)
					{
						MettreUnJoueurADispositionDUneEquipe(list2[j], 0);
					}
				}
				if (tuple.Item2)
				{
					Connexion_Bdd.resetCurrentSQLiteConnection();
				}
			}
			catch (Exception e)
			{
				Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("CreerComposition"), Partie_Memoire.DateActuelle);
			}
			return result;
		}

		/// <summary>
		/// Returns {mean, mean absolute deviation} of ObjetJoueur.Moyenne over all entries. For
		/// averages 60, 70 and 80 the mean is 70 and the deviation is (10 + 0 + 10) / 3 ≈ 6.67. An
		/// empty list divides 0.0 by 0 and gives NaN for both values; an exception leaves {0, 0}.
		/// </summary>
		public static double[] CalculerMoyenneComposition(List<CompositionEquipe> _composition)
		{
			double[] array = new double[2];
			try
			{
				int num = 0;
				double num2 = 0.0;
				for (; num < _composition.Count; num++)
				{
					num2 += _composition[num].JoueurObjetMatch.ObjetJoueur.Moyenne;
				}
				num2 /= (double)_composition.Count;
				num = 0;
				double num3 = 0.0;
				for (; num < _composition.Count; num++)
				{
					double num4 = Math.Abs(_composition[num].JoueurObjetMatch.ObjetJoueur.Moyenne - num2);
					num3 += num4;
				}
				num3 /= (double)_composition.Count;
				array[0] = num2;
				array[1] = num3;
			}
			catch (Exception e)
			{
				Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("CalculerMoyenneComposition"), Partie_Memoire.DateActuelle);
			}
			return array;
		}

		/// <summary>
		/// Club variant: youth and reserve players join the roster unless the opponent is one of
		/// the club's own associated teams. On failure it logs and returns an empty list, with
		/// formation left at Default.
		/// </summary>
		private static List<CompositionEquipe> CreerCompositionClub(EquipeClub equipe, SQLiteConnection connev, Competition competition, CalendrierMatch game, bool persister, out Tactiques_CONSTANTES.OffenseFormation formation)
		{
			formation = Tactiques_CONSTANTES.OffenseFormation.Default;
			try
			{
				List<Joueur> list = Joueurs_SVC.RechercherJoueursEquipe(equipe.IdEquipe);
				int id_equipe_autre = ((game.EquipeHome == equipe.IdEquipe) ? game.EquipeAway : game.EquipeHome);
				if (equipe.EquipesAssociees.Where((EquipeAssociee u) => u.IdEquipe == id_equipe_autre).Count() == 0)
				{
					EquipesClubs_SVC.CompleterLesJoueursAvecLesEspoirsEtLesReserves(list, equipe);
				}
				return CreerCompositionAPartirDesJoueurs(list, connev, equipe, competition, game, persister, out formation);
			}
			catch (Exception e)
			{
				Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("CreerCompositionClub"), Partie_Memoire.DateActuelle);
				return new List<CompositionEquipe>();
			}
		}

		/// <summary>
		/// National variant: only the team's own players are used, with no youth or reserve
		/// completion.
		/// </summary>
		private static List<CompositionEquipe> CreerCompositionNationale(EquipeNationale equipe, SQLiteConnection connev, Competition competition, CalendrierMatch game, bool persister, out Tactiques_CONSTANTES.OffenseFormation formation)
		{
			formation = Tactiques_CONSTANTES.OffenseFormation.Default;
			try
			{
				List<Joueur> list = Joueurs_SVC.RechercherJoueursEquipe(equipe.IdEquipe);
				return CreerCompositionAPartirDesJoueurs(list, connev, equipe, competition, game, persister, out formation);
			}
			catch (Exception e)
			{
				Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("CreerCompositionNationale"), Partie_Memoire.DateActuelle);
				return new List<CompositionEquipe>();
			}
		}

		/// <summary>
		/// Picks the formation and shares out the roster. Five starters (Poste 1 to 5) are chosen
		/// under the foreign and USA quotas, then up to NombreDeJoueursAutorises minus 5 bench
		/// players (Poste 6), and everyone else goes to Poste 7. The counters nbEtrangers and nbUsa
		/// carry across all selection passes, so the bench choices see the starters already
		/// counted. On an exception the partial list is returned.
		/// </summary>
		private static List<CompositionEquipe> CreerCompositionAPartirDesJoueurs(List<Joueur> _joueurs, SQLiteConnection connev, Equipe equipe, Competition competition, CalendrierMatch game, bool persister, out Tactiques_CONSTANTES.OffenseFormation formation)
		{
			formation = Tactiques_CONSTANTES.OffenseFormation.Default;
			List<CompositionEquipe> list = new List<CompositionEquipe>();
			try
			{
				List<int> _joueursDansLaCompo = new List<int>();
				if (persister)
				{
					// Deletes the stored lineup up front. CreerComposition writes the new one only
					// when more than four players end up outside Poste 7.
					SupprimerLaCompositionDUneEquipe(equipe.IdEquipe);
				}
				// Players with the lowest Blesse value come first, then the highest
				// Aptitudes.Moyenne. Each later pass starts from this order.
				_joueurs = _joueurs.OrderBy((Joueur u) => u.Blesse).ThenByDescending((Joueur u) => u.Aptitudes.Moyenne).ToList();
				int num = 1;
				double num2 = 0.0;
				double num3 = 0.0;
				double num4 = 0.0;
				double num5 = 0.0;
				double num6 = 0.0;
				// Scores depth at each position over the first NombreDeJoueursAutorises available
				// players; num starts at 1 and counts only accepted players. An aptitude of 100
				// adds 1, 80 to 99 adds 0.5, 60 to 79 adds 0.2, and anything lower adds nothing.
				foreach (Joueur joueurs in _joueurs)
				{
					if (num <= competition.Regles.NombreDeJoueursAutorises && Joueurs_SVC.EstCeQueLeJoueurEstDisponiblePourJouer(joueurs, equipe))
					{
						if (joueurs.Aptitudes.Aptitude_meneur == 100)
						{
							num2 += 1.0;
						}
						else if (joueurs.Aptitudes.Aptitude_meneur >= 80)
						{
							num2 += 0.5;
						}
						else if (joueurs.Aptitudes.Aptitude_meneur >= 60)
						{
							num2 += 0.2;
						}
						if (joueurs.Aptitudes.Aptitude_arriere == 100)
						{
							num3 += 1.0;
						}
						else if (joueurs.Aptitudes.Aptitude_arriere >= 80)
						{
							num3 += 0.5;
						}
						else if (joueurs.Aptitudes.Aptitude_arriere >= 60)
						{
							num3 += 0.2;
						}
						if (joueurs.Aptitudes.Aptitude_ailier == 100)
						{
							num4 += 1.0;
						}
						else if (joueurs.Aptitudes.Aptitude_ailier >= 80)
						{
							num4 += 0.5;
						}
						else if (joueurs.Aptitudes.Aptitude_ailier >= 60)
						{
							num4 += 0.2;
						}
						if (joueurs.Aptitudes.Aptitude_interieur == 100)
						{
							num5 += 1.0;
						}
						else if (joueurs.Aptitudes.Aptitude_interieur >= 80)
						{
							num5 += 0.5;
						}
						else if (joueurs.Aptitudes.Aptitude_interieur >= 60)
						{
							num5 += 0.2;
						}
						if (joueurs.Aptitudes.Aptitude_pivot == 100)
						{
							num6 += 1.0;
						}
						else if (joueurs.Aptitudes.Aptitude_pivot >= 80)
						{
							num6 += 0.5;
						}
						else if (joueurs.Aptitudes.Aptitude_pivot >= 60)
						{
							num6 += 0.2;
						}
						num++;
					}
				}
				// The interior score decides the formation, and a score below 3.0 gives FourOut.
				// Two players at 100 and one at 85 make 2.5, so FourOut; three players at 100 make
				// 3.0, so Default.
				if (num5 < 3.0)
				{
					formation = Tactiques_CONSTANTES.OffenseFormation.FourOut;
				}
				else
				{
					formation = Tactiques_CONSTANTES.OffenseFormation.Default;
				}
				int idPaysNational = 0;
				Pays pays = null;
				// A quota country is resolved only for a stored competition (Id not 0) whose
				// TypeCompetition is not 2, and national teams never get one.
				// NationaliteJoueursNationaux wins when positive; otherwise the league's country
				// is used. When pays stays null, EstCeQueLesQuotasSontRespectes can apply only its
				// first branch.
				if (competition.Id != 0 && competition.TypeCompetition != 2)
				{
					idPaysNational = ((equipe is EquipeNationale) ? 0 : ((competition.Regles.NationaliteJoueursNationaux <= 0) ? competition.ChampionnatPays : competition.Regles.NationaliteJoueursNationaux));
				}
				if (idPaysNational > 0)
				{
					pays = Pays_SVC.RechercherPaysParId(idPaysNational);
				}
				int etrangersMax = CompetitionsClubs_SVC.RechercherEtrangerMax(competition);
				int usaMax = CompetitionsClubs_SVC.RechercherUSAMax(competition);
				// array[i] becomes 1 once starting slot i is filled, which limits every slot to
				// one player.
				int[] array = new int[5];
				int nbUsa = 0;
				int nbEtrangers = 0;
				for (int i = 0; i < 5; i++)
				{
					int poste_voulu = i + 1;
					// In FourOut the fourth slot draws from players rated 100 at position 3, yet
					// the entry still records Poste 4, which GetPositionToDisplay maps back to 3.
					poste_voulu = ((i == 3 && formation == Tactiques_CONSTANTES.OffenseFormation.FourOut) ? 3 : (i + 1));
					List<Joueur> list2 = _joueurs.Where((Joueur u) => u.Aptitudes.Poste[poste_voulu] == 100).OrderByDescending((Joueur u) => u.Aptitudes.Moyenne).ToList();
					foreach (Joueur joueur in list2)
					{
						// A candidate must be available, the slot still empty and the player not
						// already chosen. A refused quota result is dropped, so the counters only
						// grow for players actually added.
						if (Joueurs_SVC.EstCeQueLeJoueurEstDisponiblePourJouer(joueur, equipe) && array[i] == 0 && !_joueursDansLaCompo.Contains(joueur.EtatCivil.IdJoueur))
						{
							Tuple<int, int, bool> tuple = EstCeQueLesQuotasSontRespectes(joueur, nbEtrangers, nbUsa, usaMax, etrangersMax, pays);
							bool quotasRespectes = tuple.Item3;
							if (quotasRespectes)
							{
								nbEtrangers = tuple.Item1;
								nbUsa = tuple.Item2;
								CompositionEquipe compositionEquipe = new CompositionEquipe(equipe.IdEquipe, joueur.EtatCivil.IdJoueur, 0, formation, (byte)(i + 1), 0);
								// Starters pass 1 as this JoueurMatch argument, while bench and
								// Poste 7 entries pass 0.
								compositionEquipe.JoueurObjetMatch = new JoueurMatch(joueur, equipe.IdEquipe, game.IdCompetition, game.IdPhase, 1, compositionEquipe);
								list.Add(compositionEquipe);
								array[i]++;
								_joueursDansLaCompo.Add(joueur.EtatCivil.IdJoueur);
							}
						}
					}
				}
				// A slot with no candidate rated 100 is filled from the whole roster, ranked by
				// aptitude for slot j + 1 and then by EtatCivil.Moyenne. The first available,
				// unused and quota-compliant player is taken. This pass does not apply the FourOut
				// remapping, and a slot stays empty when nobody qualifies.
				for (int j = 0; j < 5; j++)
				{
					if (array[j] != 0)
					{
						continue;
					}
					int poste2 = j + 1;
					List<Joueur> list3 = _joueurs.OrderByDescending((Joueur u) => u.Aptitudes.Poste[poste2]).ThenByDescending((Joueur n) => n.EtatCivil.Moyenne).ToList();
					for (int k = 0; k < list3.Count && array[j] == 0; k++)
					{
						if (!_joueursDansLaCompo.Contains(list3[k].EtatCivil.IdJoueur) && Joueurs_SVC.EstCeQueLeJoueurEstDisponiblePourJouer(list3[k], equipe))
						{
							Tuple<int, int, bool> tuple2 = EstCeQueLesQuotasSontRespectes(list3[k], nbEtrangers, nbUsa, usaMax, etrangersMax, pays);
							bool quotasRespectes = tuple2.Item3;
							if (quotasRespectes)
							{
								nbEtrangers = tuple2.Item1;
								nbUsa = tuple2.Item2;
								CompositionEquipe compositionEquipe2 = new CompositionEquipe(equipe.IdEquipe, list3[k].EtatCivil.IdJoueur, 0, formation, (byte)poste2, 0);
								compositionEquipe2.JoueurObjetMatch = new JoueurMatch(list3[k], equipe.IdEquipe, game.IdCompetition, game.IdPhase, 1, compositionEquipe2);
								list.Add(compositionEquipe2);
								array[j]++;
								_joueursDansLaCompo.Add(list3[k].EtatCivil.IdJoueur);
							}
						}
					}
				}
				// Bench: highest EtatCivil.Moyenne first, with at most NombreDeJoueursAutorises -
				// 5 players (7 under a 12-player limit). Each one must be available and within
				// quotas. Once the limit is reached, the loop only skips.
				int num10 = 0;
				foreach (Joueur item6 in _joueurs.OrderByDescending((Joueur u) => u.EtatCivil.Moyenne).ToList())
				{
					if (num10 >= competition.Regles.NombreDeJoueursAutorises - 5 || _joueursDansLaCompo.Contains(item6.EtatCivil.IdJoueur) || !Joueurs_SVC.EstCeQueLeJoueurEstDisponiblePourJouer(item6, equipe))
					{
						continue;
					}
					Tuple<int, int, bool> tuple3 = EstCeQueLesQuotasSontRespectes(item6, nbEtrangers, nbUsa, usaMax, etrangersMax, pays);
					bool quotasRespectes = tuple3.Item3;
					if (quotasRespectes)
					{
						nbEtrangers = tuple3.Item1;
						nbUsa = tuple3.Item2;
						CompositionEquipe compositionEquipe3 = new CompositionEquipe(equipe.IdEquipe, item6.EtatCivil.IdJoueur, 0, formation, 6, 0);
						compositionEquipe3.JoueurObjetMatch = new JoueurMatch(item6, equipe.IdEquipe, game.IdCompetition, game.IdPhase, 0, compositionEquipe3);
						list.Add(compositionEquipe3);
						_joueursDansLaCompo.Add(item6.EtatCivil.IdJoueur);
						num10++;
					}
				}
				// Everyone not yet placed becomes Poste 7 without any availability or quota check,
				// including injured players and those blocked by quotas.
				List<Joueur> list4 = _joueurs.Where((Joueur u) => !_joueursDansLaCompo.Contains(u.EtatCivil.IdJoueur)).ToList();
				for (int k = 0; k < list4.Count; k++)
				{
					CompositionEquipe compositionEquipe4 = new CompositionEquipe(equipe.IdEquipe, list4[k].EtatCivil.IdJoueur, 0, formation, 7, 0);
					compositionEquipe4.JoueurObjetMatch = new JoueurMatch(list4[k], equipe.IdEquipe, game.IdCompetition, game.IdPhase, 0, compositionEquipe4);
					list.Add(compositionEquipe4);
					_joueursDansLaCompo.Add(list4[k].EtatCivil.IdJoueur);
				}
				// When persisting, the team's tactics are matched to this roster and given the
				// chosen formation.
				if (persister)
				{
					TacticsTeam tacticsTeam = RechercherLesTactiquesDeLEquipe(equipe.IdEquipe, create_if_null: true, _joueurs);
					tacticsTeam.TypeFormation = formation;
					PersisterTactiques(tacticsTeam);
				}
			}
			catch (Exception e)
			{
				Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("CreerCompositionAPartirDesJoueurs"), Partie_Memoire.DateActuelle);
			}
			return list;
		}

		/// <summary>
		/// Tests one more player against the caps and returns (foreign count, USA count, allowed).
		/// Nationalite 2 with no second nationality counts toward both caps and is refused once
		/// either count has reached its cap. Otherwise, when there is a quota country, a player is
		/// foreign unless one of his nationalities is contained in it, and is refused once
		/// nb_etranger reaches max_etranger. Counts rise even on refusal: max_etranger 2 with
		/// nb_etranger 2 gives (3, nb_usa, false). An exception returns the unchanged counts with
		/// true.
		/// </summary>
		public static Tuple<int, int, bool> EstCeQueLesQuotasSontRespectes(Joueur joueur, int nb_etranger, int nb_usa, int max_usa, int max_etranger, Pays paysAssocie)
		{
			Tuple<int, int, bool> result = new Tuple<int, int, bool>(nb_etranger, nb_usa, item3: true);
			try
			{
				bool item = true;
				if (joueur.EtatCivil.Nationalite == 2 && joueur.EtatCivil.Nationalite_bis == 0)
				{
					if (nb_usa >= max_usa || nb_etranger >= max_etranger)
					{
						item = false;
					}
					nb_usa++;
					nb_etranger++;
				}
				else if (paysAssocie != null && !paysAssocie.EstCeQueLaNationaliteEstContenue(joueur.EtatCivil.Nationalite))
				{
					if (joueur.EtatCivil.Nationalite_bis == 0 || !paysAssocie.EstCeQueLaNationaliteEstContenue(joueur.EtatCivil.Nationalite_bis))
					{
						if (nb_etranger >= max_etranger)
						{
							item = false;
						}
						nb_etranger++;
					}
				}
				result = new Tuple<int, int, bool>(nb_etranger, nb_usa, item);
			}
			catch (Exception e)
			{
				Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("EstCeQueLesQuotasSontRespectes"), Partie_Memoire.DateActuelle);
			}
			return result;
		}

		/// <summary>
		/// Recounts the quotas over every entry outside Poste 7, reloading each player by id.
		/// Unlike the lineup builders, it keeps the counts returned even for refused players, then
		/// compares the final totals with the caps. With a cap of 2 foreigners, three foreign
		/// players give 3 &gt; 2 and false. A competition with Id 0 or less skips counting and
		/// passes whenever both caps are at least 0.
		/// </summary>
		public static bool VerifierQuotasComposition(List<CompositionEquipe> _composition, CompetitionClub cp)
		{
			Tuple<int, int, bool> tuple = new Tuple<int, int, bool>(0, 0, item3: true);
			int num = cp.Regles.EtrangerMax;
			int num2 = cp.Regles.UsaMax;
			try
			{
				if (cp.Id > 0)
				{
					// The quota country is the national-players nationality when that is positive;
					// otherwise it is the league country.
					Pays paysAssocie = ((cp.Regles.NationaliteJoueursNationaux > 0) ? Pays_SVC.RechercherPaysParId(cp.Regles.NationaliteJoueursNationaux) : Pays_SVC.RechercherPaysParId(cp.ChampionnatPays));
					for (int i = 0; i < _composition.Count; i++)
					{
						if (_composition[i].Poste != 7)
						{
							tuple = EstCeQueLesQuotasSontRespectes(Joueurs_SVC.RechercherJoueurParId(_composition[i].IdJoueur), tuple.Item1, tuple.Item2, num2, num, paysAssocie);
						}
					}
				}
			}
			catch (Exception e)
			{
				Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("VerifierQuotasComposition"), Partie_Memoire.DateActuelle);
			}
			return tuple.Item1 <= num && tuple.Item2 <= num2;
		}

		/// <summary>
		/// Checks a lineup and returns (valid, messages). All failures are reported, joined by
		/// &lt;BR&gt;, not only the first one. The checks are: exactly one player at each of Poste
		/// 1 to 5, no more players outside Poste 7 than allowed (12 when competition is null),
		/// optionally the exact total of minutes, no injured player, no player selected for another
		/// national team, and club quotas. On an exception it logs and returns null.
		/// </summary>
		public static Tuple<bool, string> VerifierLaComposition(List<CompositionEquipe> _composition, Competition competition, byte sexe, bool verifierTempsDeJeu)
		{
			Tuple<bool, string> result = null;
			try
			{
				bool item = true;
				string text = string.Empty;
				int num = ((competition == null) ? 12 : competition.Regles.NombreDeJoueursAutorises);
				string text2 = Design_SVC.RechercherStringSexe(sexe);
				if (_composition.Where((CompositionEquipe u) => u.Poste == 1).Count() != 1 || _composition.Where((CompositionEquipe u) => u.Poste == 2).Count() != 1 || _composition.Where((CompositionEquipe u) => u.Poste == 3).Count() != 1 || _composition.Where((CompositionEquipe u) => u.Poste == 4).Count() != 1 || _composition.Where((CompositionEquipe u) => u.Poste == 5).Count() != 1)
				{
					item = false;
					text = text + ((text.Length > 0) ? "<BR>" : "") + Localisation.GetStringFromResources("COMPOSITION_MANQUE_JOUEUR_CINQ" + text2);
				}
				if (_composition.Where((CompositionEquipe u) => u.Poste != 7).Count() > num)
				{
					item = false;
					text = text + ((text.Length > 0) ? "<BR>" : "") + Localisation.GetStringFromResources("COMPOSITION_TOO_MANY_PLAYERS" + text2);
				}
				// The total TempsJeu must match five players for the whole game: for 4 quarters of
				// 10 minutes that is 4 × 10 × 5 × 60000 = 12,000,000 ms. This check reads
				// competition.Regles.
				if (verifierTempsDeJeu && CompterMinutesTempsDeJeu(_composition) != competition.Regles.QuartTempsDuree * competition.Regles.NbQuartTemps * 5 * 60000)
				{
					item = false;
					text = text + ((text.Length > 0) ? "<BR>" : "") + Localisation.GetStringFromResources("COMPOSITION_MINUTES_ALLOUEES");
				}
				for (int i = 0; i < _composition.Count; i++)
				{
					if (_composition[i].Poste != 7)
					{
						Joueur joueur = Joueurs_SVC.RechercherJoueurParId(_composition[i].IdJoueur);
						if (joueur.Blesse != 0)
						{
							item = false;
							text = text + ((text.Length > 0) ? "<BR>" : "") + Localisation.GetStringFromResources("COMPOSITION_JOUEUR_BLESSE" + text2).Replace("#j1", "<BOLD>" + joueur.EtatCivil.NomCourt + "</BOLD>");
						}
						// When Joueurs_SVC reports the player as selected, the entry's team must
						// equal his EquipeNationaleChoisie.
						if (Joueurs_SVC.EstCeQueLeJoueurEstEnSelection(joueur.EtatCivil.IdJoueur) && _composition[i].IdEquipe != joueur.EtatCivil.EquipeNationaleChoisie)
						{
							item = false;
							text = text + ((text.Length > 0) ? "<BR>" : "") + Localisation.GetStringFromResources("COMPOSITION_JOUEUR_SELECTION" + text2).Replace("#j1", "<BOLD>" + joueur.EtatCivil.NomCourt + "</BOLD>");
						}
					}
				}
				if (competition is CompetitionClub && !VerifierQuotasComposition(_composition, (CompetitionClub)competition))
				{
					item = false;
					// The quota message is followed by the league's quota summary in parentheses.
					text = text + ((text.Length > 0) ? "<BR>" : "") + Localisation.GetStringFromResources("COMPOSITION_QUOTAS" + text2) + " ( " + CompetitionsClubs_SVC.RechercherQuotasChampionnat((CompetitionClub)competition) + " )";
				}
				result = new Tuple<bool, string>(item, text);
			}
			catch (Exception e)
			{
				Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("VerifierLaComposition"), Partie_Memoire.DateActuelle);
			}
			return result;
		}

		/// <summary>
		/// Changes a player's loan: id_equipe 0 clears it, and a positive id lends him to that
		/// team. Any current loan is undone first by removing him from that team's stored lineup.
		/// With sendEmail, the old team's in-memory list is also updated, and message 5029 is sent
		/// when that team is the user's and the player goes elsewhere. The new team then gets him
		/// in its list, with message 5028 when it is the user's team.
		/// </summary>
		public static void MettreUnJoueurADispositionDUneEquipe(Joueur joueur, int id_equipe, bool sendEmail = true)
		{
			try
			{
				if (joueur.EtatCivil.IdEquipeDisposition > 0)
				{
					SupprimerLaCompositionPourUnJoueur(joueur.EtatCivil.IdJoueur, joueur.EtatCivil.IdEquipeDisposition);
					Equipe equipe = Equipes_SVC.RechercherEquipeParId(joueur.EtatCivil.IdEquipeDisposition);
					if (equipe != null && sendEmail)
					{
						equipe.ListeJoueursADisposition.Remove(joueur.EtatCivil.IdJoueur);
						if (equipe.IdEquipe == Partie_Memoire.Equipe_id && id_equipe != equipe.IdEquipe)
						{
							string texte_parametres = Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);
							Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Localisation.GetStringFromResources("TITRE_DIRIGEANT"), Localisation.GetStringFromResources("TITRE_MESSAGE_5029_0" + texte_parametres).Replace("#j1", joueur.EtatCivil.NomCourt), 5029, "0", joueur.EtatCivil.IdJoueur, joueur.EtatCivil.IdEquipe);
						}
					}
				}
				// The field is set in memory before the DAO call, so it keeps the new value even
				// if persisting throws.
				joueur.EtatCivil.IdEquipeDisposition = id_equipe;
				Tactiques_DAO.MettreUnJoueurADispositionDUneEquipe(joueur, id_equipe);
				if (id_equipe > 0)
				{
					Joueurs_SVC.AjouterJoueurADispositionDansEquipe(joueur, id_equipe);
					if (id_equipe == Partie_Memoire.Equipe_id)
					{
						string texte_parametres2 = Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);
						Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, Localisation.GetStringFromResources("TITRE_DIRIGEANT"), Localisation.GetStringFromResources("TITRE_MESSAGE_5028_0" + texte_parametres2).Replace("#j1", joueur.EtatCivil.NomCourt), 5028, "0", joueur.EtatCivil.IdJoueur, id_equipe, joueur.EtatCivil.IdEquipe);
					}
				}
			}
			catch (Exception e)
			{
				Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("MettreUnJoueurADispositionDUneEquipe"), Partie_Memoire.DateActuelle);
			}
		}

		/// <summary>
		/// Keeps a single DYN_shoot row for the player's current team, holding four 0/1 flags.
		/// Tpts, Dpts, Ins and Pen are 1 when the 3-point, 2-point, interior-shot and penetration
		/// attributes reach 9.0. A null player, a player without a team and any player on
		/// Partie_Memoire.Equipe_id are skipped, and their rows are left alone. An error is logged
		/// and stops the remaining statements.
		/// </summary>
		public static void Shoots_Autorises(SQLiteConnection connev, Joueur mj)
		{
			if (mj == null || mj.EtatCivil.IdEquipe <= 0 || mj.EtatCivil.IdEquipe == Partie_Memoire.Equipe_id)
			{
				return;
			}
			try
			{
				// Rows left from previous teams are deleted first, so the count below sees only
				// the current team.
				using (SQLiteCommand sQLiteCommand = new SQLiteCommand("DELETE FROM DYN_shoot WHERE id_joueur=@id_joueur AND id_equipe!=@id_equipe", connev))
				{
					sQLiteCommand.Parameters.AddWithValue("@id_joueur", mj.EtatCivil.IdJoueur);
					sQLiteCommand.Parameters.AddWithValue("@id_equipe", mj.EtatCivil.IdEquipe);
					sQLiteCommand.ExecuteNonQuery();
				}
				int num = 0;
				int num2 = 0;
				int num3 = 0;
				int num4 = 0;
				// The threshold is inclusive. For example 3-point 9.5, 2-point 8.9, penetration
				// 9.0 and interior 4 give Tpts 1, Dpts 0, Pen 1, Ins 0.
				if (mj.Attributs.Attribut_3_points >= 9.0)
				{
					num = 1;
				}
				if (mj.Attributs.Attribut_2_points >= 9.0)
				{
					num2 = 1;
				}
				if (mj.Attributs.Attribut_penetration >= 9.0)
				{
					num4 = 1;
				}
				if (mj.Attributs.Attribut_tir_interieur >= 9.0)
				{
					num3 = 1;
				}
				int num5 = 0;
				using (SQLiteCommand sQLiteCommand2 = new SQLiteCommand("SELECT COUNT(*) FROM DYN_shoot WHERE id_joueur=@id_joueur AND id_equipe=@id_equipe", connev))
				{
					sQLiteCommand2.Parameters.AddWithValue("@id_joueur", mj.EtatCivil.IdJoueur);
					sQLiteCommand2.Parameters.AddWithValue("@id_equipe", mj.EtatCivil.IdEquipe);
					num5 = Convert.ToInt32(sQLiteCommand2.ExecuteScalar());
				}
				// Zero rows leads to an insert and one row to an update in place. More than one
				// row means all of the player's rows are deleted and replaced by a single fresh
				// row.
				if (num5 == 0)
				{
					using SQLiteCommand sQLiteCommand3 = new SQLiteCommand("INSERT INTO DYN_shoot (id_joueur, id_equipe, Tpts, Dpts, Ins, Pen) VALUES(@id_joueur, @id_equipe, @tpts, @dpts, @ins, @pen)", connev);
					sQLiteCommand3.Parameters.AddWithValue("@id_joueur", mj.EtatCivil.IdJoueur);
					sQLiteCommand3.Parameters.AddWithValue("@id_equipe", mj.EtatCivil.IdEquipe);
					sQLiteCommand3.Parameters.AddWithValue("@tpts", num);
					sQLiteCommand3.Parameters.AddWithValue("@dpts", num2);
					sQLiteCommand3.Parameters.AddWithValue("@ins", num3);
					sQLiteCommand3.Parameters.AddWithValue("@pen", num4);
					sQLiteCommand3.ExecuteNonQuery();
				}
				else if (num5 == 1)
				{
					using SQLiteCommand sQLiteCommand4 = new SQLiteCommand("UPDATE DYN_shoot SET Ins=@ins, Pen=@pen, Tpts=@tpts, Dpts=@dpts WHERE id_joueur=@id_joueur AND id_equipe=@id_equipe", connev);
					sQLiteCommand4.Parameters.AddWithValue("@ins", num3);
					sQLiteCommand4.Parameters.AddWithValue("@pen", num4);
					sQLiteCommand4.Parameters.AddWithValue("@tpts", num);
					sQLiteCommand4.Parameters.AddWithValue("@dpts", num2);
					sQLiteCommand4.Parameters.AddWithValue("@id_joueur", mj.EtatCivil.IdJoueur);
					sQLiteCommand4.Parameters.AddWithValue("@id_equipe", mj.EtatCivil.IdEquipe);
					sQLiteCommand4.ExecuteNonQuery();
				}
				else
				{
					using SQLiteCommand sQLiteCommand5 = new SQLiteCommand("DELETE FROM DYN_shoot WHERE id_joueur=@id_joueur", connev);
					sQLiteCommand5.Parameters.AddWithValue("@id_joueur", mj.EtatCivil.IdJoueur);
					sQLiteCommand5.ExecuteNonQuery();
					using SQLiteCommand sQLiteCommand6 = new SQLiteCommand("INSERT INTO DYN_shoot (id_joueur, id_equipe, Tpts, Dpts, Ins, Pen) VALUES(@id_joueur, @id_equipe, @tpts, @dpts, @ins, @pen)", connev);
					sQLiteCommand6.Parameters.AddWithValue("@id_joueur", mj.EtatCivil.IdJoueur);
					sQLiteCommand6.Parameters.AddWithValue("@id_equipe", mj.EtatCivil.IdEquipe);
					sQLiteCommand6.Parameters.AddWithValue("@tpts", num);
					sQLiteCommand6.Parameters.AddWithValue("@dpts", num2);
					sQLiteCommand6.Parameters.AddWithValue("@ins", num3);
					sQLiteCommand6.Parameters.AddWithValue("@pen", num4);
					sQLiteCommand6.ExecuteNonQuery();
				}
			}
			catch (Exception e)
			{
				Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("Shoots_Autorises"), Partie_Memoire.DateActuelle);
			}
		}

		/// <summary>
		/// The two best GetMoyenneAttaque players with Poste below 6 get Role 1. The best
		/// GetMoyenneDefense player among the remaining Poste below 6 gets Role 2. The best
		/// defensive bench player (Poste 6) gets Role 3, even if one of the earlier steps gave him
		/// 1 or 2. Other entries keep their previous Role, and ties go to the earlier entry because
		/// LINQ ordering is stable.
		/// </summary>
		public static void CreerLesRoles(List<CompositionEquipe> _composition)
		{
			try
			{
				int role_leader = 0;
				int role_leader2 = 0;
				CompositionEquipe compositionEquipe = (from joueur in _composition
					where joueur.Poste < 6
					orderby joueur.JoueurObjetMatch.ObjetJoueur.Attributs.GetMoyenneAttaque() descending
					select joueur).FirstOrDefault();
				if (compositionEquipe != null)
				{
					compositionEquipe.Role = 1;
					role_leader = compositionEquipe.IdJoueur;
				}
				compositionEquipe = (from joueur in _composition
					where joueur.IdJoueur != role_leader && joueur.Poste < 6
					orderby joueur.JoueurObjetMatch.ObjetJoueur.Attributs.GetMoyenneAttaque() descending
					select joueur).FirstOrDefault();
				if (compositionEquipe != null)
				{
					compositionEquipe.Role = 1;
					role_leader2 = compositionEquipe.IdJoueur;
				}
				compositionEquipe = (from joueur in _composition
					where joueur.IdJoueur != role_leader && joueur.IdJoueur != role_leader2 && joueur.Poste < 6
					orderby joueur.JoueurObjetMatch.ObjetJoueur.Attributs.GetMoyenneDefense() descending
					select joueur).FirstOrDefault();
				if (compositionEquipe != null)
				{
					compositionEquipe.Role = 2;
				}
				compositionEquipe = (from joueur in _composition
					where joueur.Poste == 6
					orderby joueur.JoueurObjetMatch.ObjetJoueur.Attributs.GetMoyenneDefense() descending
					select joueur).FirstOrDefault();
				if (compositionEquipe != null)
				{
					compositionEquipe.Role = 3;
				}
				_composition = _composition.OrderBy((CompositionEquipe u) => u.Poste).ThenByDescending((CompositionEquipe u) => u.TempsJeu).ToList();
			}
			catch (Exception e)
			{
				Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("CreerLesRoles"), Partie_Memoire.DateActuelle);
			}
		}

		/// <summary>
		/// Sets each entry's time in milliseconds in both JoueurMatch.Stats.TempsDeJeu and
		/// TempsJeu, aiming for a list total of five players times the game length. A list of
		/// exactly five gives everyone the full game. More than five goes through target minutes
		/// and a random balancing loop. Fewer than five only copies the existing Stats values into
		/// TempsJeu. The sorting works on a local copy, so the caller's order is unchanged while
		/// the shared entries are updated.
		/// </summary>
		public static void CreerLesTempsDeJeu(List<CompositionEquipe> _composition, Equipe team, Competition _competition, double moyenne_equipe, double ecart_moyen, bool forcer_temps_de_jeu, bool only_minutes = false)
		{
			try
			{
				// Base minutes for a player at the team average with factor 1: 20, or 26 when the
				// rules give a 48-minute game.
				int num = 20;
				// Game length in minutes; a zero product falls back to 40 for both kinds of team.
				// For 4 × 10: num2 = 40, num3 = 200 team minutes, num4 = 2,400,000 ms per player
				// and num5 = 12,000,000 ms for the team.
				int num2 = _competition.Regles.QuartTempsDuree * _competition.Regles.NbQuartTemps;
				if (num2 == 0)
				{
					if (team is EquipeNationale)
					{
						num2 = 40;
					}
					else
					{
						num2 = 40;
					}
				}
				int num3 = 5 * num2;
				if (_competition.Regles.NbQuartTemps * _competition.Regles.QuartTempsDuree == 48)
				{
					num = 26;
				}
				int num4 = num2 * 60000;
				int num5 = num3 * 60000;
				if (_composition.Count == 5)
				{
					_composition[0].JoueurObjetMatch.Stats.TempsDeJeu = num4;
					_composition[1].JoueurObjetMatch.Stats.TempsDeJeu = num4;
					_composition[2].JoueurObjetMatch.Stats.TempsDeJeu = num4;
					_composition[3].JoueurObjetMatch.Stats.TempsDeJeu = num4;
					_composition[4].JoueurObjetMatch.Stats.TempsDeJeu = num4;
					_composition[0].TempsJeu = num4;
					_composition[1].TempsJeu = num4;
					_composition[2].TempsJeu = num4;
					_composition[3].TempsJeu = num4;
					_composition[4].TempsJeu = num4;
				}
				// Ordering by EtatCivil.Moyenne means the first five indexes get the starter
				// weight 1.4 and the rest 0.6, whatever their Poste.
				_composition = _composition.OrderByDescending((CompositionEquipe u) => u.JoueurObjetMatch.ObjetJoueur.EtatCivil.Moyenne).ToList();
				if (_composition.Count > 5)
				{
					for (int i = 0; i < _composition.Count; i++)
					{
						if (_composition[i].Poste == 7)
						{
							continue;
						}
						double num6 = 1.0;
						num6 = ((i >= 5) ? 0.6 : 1.4);
						// Role overrides: 3 forces 1.0, 2 forces 0.8, and 1 multiplies by 1.2,
						// giving 1.68 in the top five and 0.72 after them.
						num6 = _composition[i].Role switch
						{
							3 => 1.0, 
							2 => 0.8, 
							1 => num6 * 1.2, 
							_ => num6, 
						};
						// Targets are recomputed when forced or when no time is set yet. A player
						// more than one mean deviation above the team mean gets a random 10 to 25
						// % boost, since Random.Next excludes its upper bound. Minutes = round(num
						// × Moyenne / mean × factor, 2): with 20 base, average 70 against a mean
						// of 60 and factor 1.4, that is ≈ 32.67 min, stored as 1,960,200 ms. A
						// result of zero or less keeps the previous value.
						if (forcer_temps_de_jeu || _composition[i].TempsJeu <= 0)
						{
							if (_composition[i].JoueurObjetMatch.ObjetJoueur.Moyenne - moyenne_equipe > ecart_moyen)
							{
								num6 = num6 * (double)(100 + Partie_Memoire.random.Next(10, 26)) / 100.0;
							}
							double num7 = _composition[i].JoueurObjetMatch.ObjetJoueur.Moyenne / moyenne_equipe * num6;
							double num8 = Math.Round((double)num * num7, 2);
							if (only_minutes)
							{
								num8 = Math.Floor(num8);
							}
							if (num8 > 0.0)
							{
								_composition[i].JoueurObjetMatch.Stats.TempsDeJeu = Convert.ToInt32(Math.Round(num8 * 60000.0));
							}
						}
						else
						{
							// Otherwise the stored time is shifted at random: Next(-2, 2) adds -2
							// to 1 and Next(-6, 6) adds -6 to 5 minutes, so the total shift runs
							// from -8 to +6 minutes.
							double num9 = (double)_composition[i].TempsJeu / 60000.0 + (double)Partie_Memoire.random.Next(-2, 2) + (double)Partie_Memoire.random.Next(-6, 6);
							if (only_minutes)
							{
								num9 = Math.Floor(num9);
							}
							if (num9 > 0.0)
							{
								_composition[i].JoueurObjetMatch.Stats.TempsDeJeu = Convert.ToInt32(Math.Round(num9 * 60000.0));
							}
						}
					}
					VerifierMinutes(_composition, num4, only_minutes);
					// Repeats until the total equals num5 exactly, each pass adjusting one random
					// entry outside Poste 7. Above the target, a small excess (down to -2 min with
					// only_minutes, above -80 s otherwise) is removed in one step if the player
					// keeps at least 1 min or 20 s; a larger excess comes off 1 min or 80 s per
					// pass. Below the target, a shortfall is added in one step or in chunks of 2
					// min (only_minutes) or 150 s.
					while (CompterMinutesJouees(_composition) != num5)
					{
						int num10 = CompterMinutesJouees(_composition);
						int num11 = num5 - num10;
						if (num10 > num5)
						{
							int index = Partie_Memoire.random.Next(0, _composition.Count);
							if (_composition[index].Poste != 7)
							{
								if (only_minutes)
								{
									if (num11 >= -120000)
									{
										if (_composition[index].JoueurObjetMatch.Stats.TempsDeJeu + num11 >= 60000)
										{
											_composition[index].JoueurObjetMatch.Stats.TempsDeJeu += num11;
										}
									}
									else if (_composition[index].JoueurObjetMatch.Stats.TempsDeJeu - 60000 >= 60000)
									{
										_composition[index].JoueurObjetMatch.Stats.TempsDeJeu -= 60000;
									}
								}
								else if (num11 > -80000)
								{
									if (_composition[index].JoueurObjetMatch.Stats.TempsDeJeu + num11 >= 20000)
									{
										_composition[index].JoueurObjetMatch.Stats.TempsDeJeu += num11;
									}
								}
								else if (_composition[index].JoueurObjetMatch.Stats.TempsDeJeu - 80000 >= 20000)
								{
									_composition[index].JoueurObjetMatch.Stats.TempsDeJeu -= 80000;
								}
							}
						}
						else
						{
							if (num10 >= num5)
							{
								continue;
							}
							int index2 = Partie_Memoire.random.Next(0, _composition.Count);
							if (_composition[index2].Poste == 7)
							{
								continue;
							}
							if (only_minutes)
							{
								if (num11 <= 120000)
								{
									// Up to 50 redraws look for a player who can take the gap
									// without passing num4. If they all fail, the last pick is
									// used anyway and capped at num4, which leaves part of the gap
									// for later passes.
									for (int j = 0; (_composition[index2].JoueurObjetMatch.Stats.TempsDeJeu + num11 > num4 || _composition[index2].Poste == 7) && j < 50; j++)
									{
										index2 = Partie_Memoire.random.Next(0, _composition.Count);
									}
									if (_composition[index2].Poste == 7)
									{
										continue;
									}
									_composition[index2].JoueurObjetMatch.Stats.TempsDeJeu += num11;
									if (_composition[index2].JoueurObjetMatch.Stats.TempsDeJeu > num4)
									{
										_composition[index2].JoueurObjetMatch.Stats.TempsDeJeu = num4;
									}
								}
								else
								{
									for (int k = 0; (_composition[index2].JoueurObjetMatch.Stats.TempsDeJeu + 120000 > num4 || _composition[index2].Poste == 7) && k < 50; k++)
									{
										index2 = Partie_Memoire.random.Next(0, _composition.Count);
									}
									if (_composition[index2].Poste == 7)
									{
										continue;
									}
									// The 2-minute chunk is added only when the result stays
									// strictly below the per-player maximum; otherwise this pass
									// changes nothing.
									if (_composition[index2].JoueurObjetMatch.Stats.TempsDeJeu + 120000 < num4)
									{
										_composition[index2].JoueurObjetMatch.Stats.TempsDeJeu += 120000;
									}
								}
							}
							else if (num11 < 150000)
							{
								for (int l = 0; (_composition[index2].JoueurObjetMatch.Stats.TempsDeJeu + num11 > num4 || _composition[index2].Poste == 7) && l < 50; l++)
								{
									index2 = Partie_Memoire.random.Next(0, _composition.Count);
								}
								if (_composition[index2].Poste == 7)
								{
									continue;
								}
								_composition[index2].JoueurObjetMatch.Stats.TempsDeJeu += num11;
								if (_composition[index2].JoueurObjetMatch.Stats.TempsDeJeu > num4)
								{
									_composition[index2].JoueurObjetMatch.Stats.TempsDeJeu = num4;
								}
							}
							else
							{
								for (int m = 0; (_composition[index2].JoueurObjetMatch.Stats.TempsDeJeu + 150000 > num4 || _composition[index2].Poste == 7) && m < 50; m++)
								{
									index2 = Partie_Memoire.random.Next(0, _composition.Count);
								}
								if (_composition[index2].Poste == 7)
								{
									continue;
								}
								_composition[index2].JoueurObjetMatch.Stats.TempsDeJeu += 150000;
								if (_composition[index2].JoueurObjetMatch.Stats.TempsDeJeu > num4)
								{
									_composition[index2].JoueurObjetMatch.Stats.TempsDeJeu = num4;
								}
							}
						}
					}
				}
				// Copies the final Stats value into TempsJeu for every entry, Poste 7 included;
				// VerifierLaComposition sums these values.
				for (int n = 0; n < _composition.Count; n++)
				{
					_composition[n].TempsJeu = _composition[n].JoueurObjetMatch.Stats.TempsDeJeu;
				}
				_composition = _composition.OrderBy((CompositionEquipe u) => u.Poste).ThenByDescending((CompositionEquipe u) => u.TempsJeu).ToList();
			}
			catch (Exception e)
			{
				Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("CreerLesTempsDeJeu"), Partie_Memoire.DateActuelle);
			}
		}

		/// <summary>
		/// With only_minutes, any time above the maximum becomes the maximum minus one minute.
		/// Otherwise times under 20 s are set to zero, and anything above the maximum minus 100 s
		/// is cut to that value. For example, with a 40-minute game (2,400,000 ms) nobody keeps
		/// more than 2,300,000 ms, which is 38 min 20 s.
		/// </summary>
		private static void VerifierMinutes(List<CompositionEquipe> _compositions, int max_ms_joueur, bool only_minutes)
		{
			try
			{
				for (int i = 0; i < _compositions.Count; i++)
				{
					if (only_minutes)
					{
						if (_compositions[i].JoueurObjetMatch.Stats.TempsDeJeu > max_ms_joueur)
						{
							_compositions[i].JoueurObjetMatch.Stats.TempsDeJeu = max_ms_joueur - 60000;
						}
						continue;
					}
					if (_compositions[i].JoueurObjetMatch.Stats.TempsDeJeu < 20000)
					{
						_compositions[i].JoueurObjetMatch.Stats.TempsDeJeu = 0;
					}
					else if (_compositions[i].JoueurObjetMatch.Stats.TempsDeJeu > max_ms_joueur - 100000)
					{
						_compositions[i].JoueurObjetMatch.Stats.TempsDeJeu = max_ms_joueur - 100000;
					}
					if (_compositions[i].JoueurObjetMatch.Stats.TempsDeJeu > max_ms_joueur)
					{
						_compositions[i].JoueurObjetMatch.Stats.TempsDeJeu = max_ms_joueur - 80000;
					}
				}
			}
			catch (Exception e)
			{
				Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("VerifierMinutes"), Partie_Memoire.DateActuelle);
			}
		}

		/// <summary>
		/// Sums Stats.TempsDeJeu over every entry, Poste 7 included. If reading any entry throws,
		/// it logs and returns 0.
		/// </summary>
		private static int CompterMinutesJouees(List<CompositionEquipe> _compositions)
		{
			try
			{
				return _compositions.Sum((CompositionEquipe u) => u.JoueurObjetMatch.Stats.TempsDeJeu);
			}
			catch (Exception e)
			{
				Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("CompterMinutesJouees"), Partie_Memoire.DateActuelle);
				return 0;
			}
		}

		/// <summary>
		/// Sums the stored TempsJeu field rather than the match stats. VerifierLaComposition
		/// compares this sum with the full-game total.
		/// </summary>
		private static int CompterMinutesTempsDeJeu(List<CompositionEquipe> _compositions)
		{
			try
			{
				int num = 0;
				for (int i = 0; i < _compositions.Count; i++)
				{
					num += _compositions[i].TempsJeu;
				}
				return num;
			}
			catch (Exception e)
			{
				Monitoring.Exception(e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod("CompterMinutesTempsDeJeu"), Partie_Memoire.DateActuelle);
				return 0;
			}
		}
	}
}
