/*
 * Turns achievement records into display text and images, and records achievements as they are
 * earned. An achievement key ends in a number after a prefix such as "SAISON_",
 * "CHAMPIONNAT_VICTOIRES_", "VICTOIRE_CHAMP_" or "VICTOIRE_COUPE_". The private helpers parse that
 * number to get a count, a championship or a country, then fill a localized template with it. The
 * award methods build such keys from a trophy or a match score and pass each one to
 * AjouterAchievment, which forwards it to Steam_SVC and then to OnlineStandings_SVC.
 * CreerLesAchievementsEnLocal prepares the local achievements folder and file before use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using LibCONSTANTES.Achievements;
using LibCONSTANTES.Competitions;
using LibDAO.Achievements;
using LibDAO.Competitions;
using LibDAO.Geographie;
using LibLOCA;
using LibMEMOIRE.Partie;
using LibMETIER.Achievements;
using LibMETIER.Competitions;
using LibMETIER.Geographie;
using LibMETIER.Matchs;
using LibMETIER.Matchs.Joue;
using LibSVC.Competitions;
using LibSVC.Geographie;
using LibTRANSVERSE.Helper;

namespace LibSVC.Achievements
{
	public class Achievements_SVC
	{

		/// <summary>
		/// Used as the prefix of the label passed to Monitoring.Exception in every catch block
		/// below.
		/// </summary>
		public const string nomClasse = "Achievements_SVC";

		public static List<Achievement> RechercherTousLesAchievements()
		{
			return Achievements_DAO.RechercherTousLesAchievements();
		}

		/// <summary>
		/// Returns only the name (index 0) of the two-string overload, or "" when no achievement
		/// has this key.
		/// </summary>
		public static string GetNomDeLAchievement(string key)
		{
			Achievement achievement = Achievements_DAO.RechercherAchievementDepuisLaCle (key);

			if (achievement != null) {
				return GetNomDeLAchievement (achievement) [0];
			}

			return "";
		}

		/// <summary>
		/// Returns { name, description }, filled by calling each helper once with nom = true and
		/// once with nom = false. Types absent from the switch, such as ESPACE_GESTION and
		/// MULTIJOUEURS, leave both entries as "". If a helper throws, for example on a non-numeric
		/// key suffix, entries set before the throw are kept and the rest stay "".
		/// </summary>
		public static string[] GetNomDeLAchievement (Achievement achevement)
		{
			string[] retour = { "", "" };

			try {
				switch (achevement.TypeAchievement) {
				case TypeDeSuccess.GENERIC:
					retour [0] = Localisation.GetStringFromResources (Achievements_CONSTANTES.GetClePourLaLocalisation (achevement.Cle, true));
					retour [1] = Localisation.GetStringFromResources (Achievements_CONSTANTES.GetClePourLaLocalisation (achevement.Cle, false));
					break;
				case TypeDeSuccess.CHAMPIONNAT:
					retour [0] = GetDescriptionDeLAchievementChampionnat (achevement.Cle, true);
					retour [1] = GetDescriptionDeLAchievementChampionnat (achevement.Cle, false);
					break;
				case TypeDeSuccess.COUPE:
					retour [0] = GetNomDeLAchievementCoupe (achevement.Cle, true);
					retour [1] = GetNomDeLAchievementCoupe (achevement.Cle, false);
					break;
				case TypeDeSuccess.NB_TITRES_CHAMPIONNAT:
					retour [0] = GetNomDeLAchievementSaison (achevement.Cle, true);
					retour [1] = GetNomDeLAchievementSaison (achevement.Cle, false);
					break;
				// The name comes from the generic localization, but the description comes from the
				// season parser, which yields "" unless the key starts with "SAISON_" or
				// "CHAMPIONNAT_VICTOIRES_".
				case TypeDeSuccess.LIGUE_CHAMPIONS:
					retour [0] = Localisation.GetStringFromResources (Achievements_CONSTANTES.GetClePourLaLocalisation (achevement.Cle, true));
					retour [1] = GetNomDeLAchievementSaison (achevement.Cle, false);
					break;
				case TypeDeSuccess.ENVERGURE_INTERNATIONALE:
					retour [0] = Localisation.GetStringFromResources (Achievements_CONSTANTES.GetClePourLaLocalisation (achevement.Cle, true));
					retour [1] = Localisation.GetStringFromResources (Achievements_CONSTANTES.GetClePourLaLocalisation (achevement.Cle, false));
					break;
				}
			} catch (Exception e) {
				Monitoring.Exception (e, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod ("GetNomDeLAchievement"), Partie_Memoire.DateActuelle);
			}
			return retour;
		}

		private static string GetDescriptionDeLAchievementChampionnat (string key, bool nom)
		{
			string retour = "";

			Competition competition = GetCompetitionFromAchievement (key);

			if (competition != null) {
				// The resource text's "#c1" placeholder receives the competition name.
				retour = Localisation.GetStringFromResources (nom ? "ACHIEVEMENT_NAME_VICTOIRE_CHAMP" : "ACHIEVEMENT_VICTOIRE_CHAMP").Replace ("#c1", competition.NomCompetition);
			}

			return retour;
		}

		private static string GetNomDeLAchievementSaison (string key, bool nom)
		{
			string retour = "";

			// The key must be strictly longer than the prefix, so a bare "SAISON_" matches nothing
			// and returns "". A non-numeric suffix makes Convert.ToInt32 throw, and this method
			// does not catch it.
			if (key.Length > "SAISON_".Length && key.Substring (0, "SAISON_".Length) == "SAISON_") {
				int saison = Convert.ToInt32 (key.Substring ("SAISON_".Length, key.Length - "SAISON_".Length));

				// "SAISON_1" uses the singular resource, while "SAISON_5" uses the plural one with
				// "#nb" replaced by "5".
				if (saison == 1) {
					retour = Localisation.GetStringFromResources (nom ? "ACHIEVEMENT_NAME_SAISON_1" : "ACHIEVEMENT_SAISON_1");
				} else {
					retour = Localisation.GetStringFromResources (nom ? "ACHIEVEMENT_NAME_SAISON_X" : "ACHIEVEMENT_SAISON_X").Replace ("#nb", saison.ToString ());
				}

			} else if (key.Length > "CHAMPIONNAT_VICTOIRES_".Length && key.Substring (0, "CHAMPIONNAT_VICTOIRES_".Length) == "CHAMPIONNAT_VICTOIRES_") {
				// For example, "CHAMPIONNAT_VICTOIRES_3" yields 3, which replaces "#nb" in the
				// resource text.
				int saison = Convert.ToInt32 (key.Substring ("CHAMPIONNAT_VICTOIRES_".Length, key.Length - "CHAMPIONNAT_VICTOIRES_".Length));
				retour = Localisation.GetStringFromResources (nom ? "ACHIEVEMENT_NAME_XCHAMPIONSHIPS" : "ACHIEVEMENT_XCHAMPIONSHIPS").Replace ("#nb", saison.ToString ());
			}

			return retour;
		}

		private static string GetNomDeLAchievementCoupe (string key, bool nom)
		{
			string retour = "";

			Pays paysCoupe = GetPaysFromAchievementCoupe (key);

			if (paysCoupe != null) {
				// The country name is appended in parentheses after the localized text.
				retour = Localisation.GetStringFromResources (nom ? "ACHIEVEMENT_NAME_VICTOIRE_COUPE" : "ACHIEVEMENT_VICTOIRE_COUPE") + " (" + paysCoupe.NomPays + ")";
			}
			return retour;
		}

		private static Pays GetPaysFromAchievementCoupe (string key)
		{
			Pays retour = null;
            // Parses "VICTOIRE_COUPE_<id>". An id of zero or below, or any other prefix, gives
            // null, and callers then return "" or no flag.
            if (key.Length > "VICTOIRE_COUPE_".Length && key.Substring (0, "VICTOIRE_COUPE_".Length) == "VICTOIRE_COUPE_") {
				int id_pays = Convert.ToInt32 (key.Substring ("VICTOIRE_COUPE_".Length, key.Length - "VICTOIRE_COUPE_".Length));
				if (id_pays > 0) {
					retour = Pays_DAO.RechercherPaysParIdDansLaBDDInitiale (id_pays);
				}
			}
			return retour;
		}

		private static Competition GetCompetitionFromAchievement (string key)
		{
			Competition competition = null;
            
            // Parses "VICTOIRE_CHAMP_<id>", which is the form AjouterAchievmentNouveauTrophe
            // builds for a first place. "SECOND_CHAMP_<id>" does not match and gives null.
            if (key.Length > "VICTOIRE_CHAMP_".Length && key.Substring (0, "VICTOIRE_CHAMP_".Length) == "VICTOIRE_CHAMP_") {
				int id_comp = Convert.ToInt32 (key.Substring ("VICTOIRE_CHAMP_".Length, key.Length - "VICTOIRE_CHAMP_".Length));
                
                if (id_comp > 0) {
					competition = Championnats_DAO.RechercherChampionnatParIdDansLaBDDInitiale (id_comp);
				}
			}
			return competition;
		}

		/// <summary>
		/// Returns (icon path, flag link), and either can be "". The switch reads TypeIcone rather
		/// than TypeAchievement. There is no try block here, so a parse exception from a key
		/// propagates to the caller.
		/// </summary>
		public static Tuple<string,string> GetSourcesImageFromAchievement (Achievement achievement)
		{
			string source = "";
			string drapeau = "";

			switch (achievement.TypeIcone) {
			case TypeDeSuccess.CHAMPIONNAT:
			case TypeDeSuccess.LIGUE_CHAMPIONS:
				// This default icon is kept when the key does not resolve to a competition.
				source = Competitions_SVC.RechercherIconeTypeCompetition (0, 0, 0);
				Competition competition = GetCompetitionFromAchievement (achievement.Cle);
				if (competition != null) {
					// A flag is looked up only for a competition tied to a positive country id.
					if (competition.ChampionnatPays > 0) {
						drapeau = Pays_SVC.GetDrapeauLink (Pays_DAO.RechercherPaysParIdDansLaBDDInitiale (competition.ChampionnatPays).Abrev);
					}
					source = Competitions_SVC.RechercherIconeTypeCompetition (competition.Id, competition.TypeCompetition, competition.ChampionnatPays);
				}
				break;
			case TypeDeSuccess.COUPE:
				Pays pays = GetPaysFromAchievementCoupe (achievement.Cle);
				if (pays != null) {
					drapeau = Pays_SVC.GetDrapeauLink (pays.Abrev);
				}
				// The cup icon is requested with competition type 50 and the country id, or with
				// id 0 when the key gives no country.
				source = Competitions_SVC.RechercherIconeTypeCompetition (0, 50, pays != null? pays.Id : 0);
				break;
			case TypeDeSuccess.GENERIC:
				// Fixed images are built relative to the folder of the executing assembly, not the
				// working directory.
				source = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/images/decor/achievements/achievement_0.png";
				break;
			case TypeDeSuccess.NB_TITRES_CHAMPIONNAT:
				source = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/images/decor/achievements/achievement_3.png";
				break;
			case TypeDeSuccess.ENVERGURE_INTERNATIONALE:
				source = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/images/decor/achievements/achievement_4.png";
				break;
			case TypeDeSuccess.ESPACE_GESTION:
				source = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/images/decor/achievements/achievement_5.png";
				break;
			case TypeDeSuccess.MULTIJOUEURS:
				source = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/images/decor/achievements/achievement_7.png";
				break;
			}

			return new Tuple<string, string>(source, drapeau);

		}

		/// <summary>
		/// Ajoute un succes pour un joueur
		/// </summary>
		/// <param name="key">cle du succes</param>
		public static void AjouterAchievment(string key)
		{
			// Both calls share one try, so if the Steam call throws, the online record is skipped
			// and the error is only logged.
			try
			{
                // Ajoute l'achievement en local
				Steam.Steam_SVC.AjouterAchievment(key);

				// Enregistre aussi l'info sur le mode en ligne
				Online.OnlineStandings_SVC.AjouterUnSucces(true, key);
            }
			catch (Exception ex)
			{
                Monitoring.Exception (ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod ("AjouterAchievment"), Partie_Memoire.DateActuelle);
            }
		}

		/// <summary>
		/// Ajoute un succes pour un joueur en fonction des infos sur le trophe
		/// </summary>
		/// <param name="id_championnat">Id de la competition</param>
		/// <param name="position">position au classement du joueur</param>
		/// <param name="pays_id">id du pays</param>
		public static void AjouterAchievmentNouveauTrophe(int id_championnat, int position, int pays_id, int sexe)
		{
			try
			{
				// Stays "VICTOIRE" for every position other than 2, including 3 and lower.
				// Position 1 with championship 12 gives "VICTOIRE_CHAMP_12" plus
				// "VICTOIRE_CHAMPIONNAT", and position 2 gives only "SECOND_CHAMP_12".
				string key_1 = "VICTOIRE";	//Champion ou vice-champion

				if (position == 1)
				{
					key_1 = "VICTOIRE";
				}
				else if (position == 2)
				{
					key_1 = "SECOND";
				}

				string key_2 = "";  //Type de competition
				string key_3 = "";  //Id du championnat

                key_2 = "CHAMP";
                key_3 = id_championnat.ToString();
                
                AjouterAchievment(key_1 + "_" + key_2 + "_" + key_3);

                // The generic title achievement is added in addition to the championship-specific
                // key, and only for first place.
                if (position == 1)
				{
					AjouterAchievment("VICTOIRE_CHAMPIONNAT");
				}
            }
			catch (Exception ex)
			{
                Monitoring.Exception (ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod ("AjouterAchievmentNouveauTrophe"), Partie_Memoire.DateActuelle);
            }
		}

		/// <summary>
		/// Ajoute un succes pour un joueur en fonction des infos sur le matchs joues
		/// </summary>
		/// <param name="Parent">Match joue</param>
		public static void AjouterAchievementFinDematch(MatchJoue Parent)
		{
			try
			{
				// No achievement is recorded when UserId is 10 or the match state is 50 or 51.
				// UserId is read through the Match base type.
				if (((Match)Parent).UserId != 10 && Parent.EtatDuMatch != 50 && Parent.EtatDuMatch != 51)
				{
					int pts_dom = Parent.Score.GetPointsHome();
					int pts_ext = Parent.Score.GetPointsAway();

					// When UserId is 1, the home and away points are swapped, so the comparison
					// below measures the away side's margin.
					if (((Match)Parent).UserId == 1)
					{
						pts_dom = Parent.Score.GetPointsAway();
						pts_ext = Parent.Score.GetPointsHome();
					}

					if (pts_dom > pts_ext)
					{
						AjouterAchievment("VICTOIRE_MATCH");

						// The checks stack. A 35-10 win gives VICTOIRE_MATCH and VICTOIRE_20PTS,
						// 50-15 adds VICTOIRE_30PTS as well, and 21-20 gives VICTOIRE_1PT. A draw
						// or a loss gives nothing.
						if (pts_dom - pts_ext > 30)
						{
							AjouterAchievment("VICTOIRE_30PTS");
						}

						if (pts_dom - pts_ext > 20)
						{
							AjouterAchievment("VICTOIRE_20PTS");
						}
                        else if (pts_dom - pts_ext < 2)
						{
							AjouterAchievment("VICTOIRE_1PT");
						}
					}
				}

			}
			catch (Exception ex)
			{
                Monitoring.Exception (ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod ("AjouterAchievementFinDematch"), Partie_Memoire.DateActuelle);
            }

		}

        public static void CreerLesAchievementsEnLocal()
        {
            try
            {
                // The folder is created first because File.Copy cannot write into a missing
                // directory.
                if (!Directory.Exists(Achievements_CONSTANTES.GetDossierAchievements()))
                {
                    Directory.CreateDirectory(Achievements_CONSTANTES.GetDossierAchievements());
                }

                // An existing achievements file is never overwritten, so a second call changes
                // nothing.
                if (!File.Exists(Achievements_CONSTANTES.GetLienAchievements()))
                {
                    // The source path is resolved from the current working directory, not from the
                    // assembly location used for images.
                    File.Copy(Path.GetFullPath("Database") + "/success.db", Achievements_CONSTANTES.GetLienAchievements());
                }
            }
            catch (Exception ex)
            {
                Monitoring.Exception (ex, nomClasse + " > " + MethodInfoHelper.GetCurrentMethod ("CreerLesAchievementsEnLocal"), Partie_Memoire.DateActuelle);
            }
        }

	}
}
