/*
 * Builds and sends the computer teams' recruitment offers: plain contracts to free agents,
 * replacement contracts for an injured player, trade proposals between teams, and the salary for a
 * transfer offer. The contract and trade senders follow one pattern. They check that the player
 * can receive the offer, fill in the contract or trade, persist it, and schedule a decision event
 * a few days later. They may then send a rumour message, and an email when the player is followed.
 * Before pricing a new contract, Send_Contrat_Simple calls AlignPendingContractsToTheCurrentOffer,
 * which raises competing proposals and returns the best offer. Randomness comes from the shared
 * Partie_Memoire.random and dates from Partie_Memoire.DateActuelle; exceptions are caught and
 * logged through Monitoring.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using LibDAO.Contrats;
using LibDAO.Equipes.Clubs;
using LibLOCA;
using LibMEMOIRE.Contrats;
using LibMEMOIRE.Partie;
using LibMETIER.Contrats;
using LibMETIER.Equipes.Clubs;
using LibMETIER.Joueurs;
using LibMETIER.Competitions;
using LibMETIER.Competitions.Regles;
using LibMETIER.Competitions.Clubs;
using LibMETIER.Competitions.NBA;
using LibSVC.Classements;
using LibSVC.Competitions.Clubs;
using LibSVC.Contrats.ContratChoix;
using LibSVC.Design;
using LibSVC.Equipes;
using LibSVC.Equipes.Clubs;
using LibSVC.Evenements;
using LibSVC.Joueurs;
using LibSVC.Messageries;
using LibTRANSVERSE.Helper;

namespace LibSVC.Contrats
{
	public partial class GestionContrats
	{
		/// <summary>
		/// Sends a contract offer to a free agent for the need bje. It returns true only once the
		/// contract is persisted. It returns false on an ineligible player or on an exception,
		/// which is logged.
		/// </summary>
		private static bool Send_Contrat_Simple(BesoinJoueurEquipe bje, EquipeClub equipe, int idj, PeriodeRecrutement periode, Competition competition, CompetitionNiveauMoyen niveau)
		{
			bool contrat_envoyé = false;

			try
			{
				// The offer goes ahead only for a positive id, when this team has not already sent
				// the player a contract, and when the player has no signed contract.
				if (idj > 0 && !Contrats_SVC.isContractSentBetweenPlayerTeam(idj, bje.Id_equipe) && Contrats_SVC.rechercherContratSigneJoueur(idj) == null)
				{
					var New_contrat = new ContratJoueurSimple
					{
						TypeContrat = 0,
						IdBesoinAssocie = bje.Id
					};

					var joueur = Joueurs_SVC.RechercherJoueurParId(idj);

					// An IdEquipe of 0 means the player has no team, so only free agents get this
					// kind of offer.
					if (joueur.EtatCivil.IdEquipe == 0)
					{
						DateTime now = Partie_Memoire.DateActuelle;

						var random = Partie_Memoire.random;

						int randomChange = 0;

						// random_durée is in 1..14. For statuses 0–3 it gives 1 year on 1..10
						// (10/14), 2 years on 11..13 (3/14) and 3 years on 14. Other statuses get
						// 1 year on 1..8 and 2 years on 9..14.
						int random_durée = random.Next(1, 15);
						int durée = 0;
						New_contrat.Prime = 0;
						New_contrat.Victoire_coupe = 0;
						// The title bonus is 0.25% of the team's initial budget, e.g. a budget of
						// 2,000,000 gives 5,000.
						New_contrat.Victoire_championnat = (int)(Budget_DAO.RechercheBudgetInitByEquipe(bje.Id_equipe) * 0.0025);
						New_contrat.Id_equipe = bje.Id_equipe;
						New_contrat.Id_joueur = idj;

						// In competitions with reputation above 90 the wish price is scaled up: by
						// 1.3 when Moyenne is above 12, and by 1.5 when it is above 10 and at most
						// 12. For example, PrixSouhaite 120,000 with ccof 1.5 gives a Salaire of
						// 15,000.
						var ccof = 1.0;
						if (competition.Reputation > 90)
						{
							if (joueur.EtatCivil.Moyenne > 12)
							{
								ccof = 1.3;
							}
							else if (joueur.EtatCivil.Moyenne > 10)
							{
								ccof = 1.5;
							}
						}

						New_contrat.Salaire = Convert.ToInt32(ccof * bje.PrixSouhaite / 12);
						// The cap at PrixMax is applied through SalaireAnnuel, right after Salaire
						// is derived from the wish price.
						if (New_contrat.SalaireAnnuel >= bje.PrixMax)
						{
							New_contrat.SalaireAnnuel = bje.PrixMax;
						}

						New_contrat.Accepte = 2;

						// The Professionnel status is stored as 4 on the contract; every other
						// status is copied as is.
						New_contrat.Statut = bje.Status == (byte)StatutJoueurContrat.Professionnel ? (byte)4 : bje.Status;

						// Statuses 0–3 get lower responsibility, random perks, possible raises and
						// release clauses, and a 1 in 4 rumour chance. Other statuses get high
						// responsibility, no perks and a 1 in 10 rumour chance.
						if (bje.Status == 0 || bje.Status == 1 || bje.Status == 2 || bje.Status == 3)
						{
							// The upper bound of Random.Next is exclusive, so responsibility here
							// never reaches N. The other branch adds 1 so that Star is possible.
							New_contrat.Responsabilite = Convert.ToByte(random.Next((int)ResponsabiliteJoueur.Nulle, (int)ResponsabiliteJoueur.N));

							New_contrat.Voiture = random.Next(0, 2) == 1 ? true : false;
							New_contrat.Logement = random.Next(0, 2) == 0 ? true : false;
							New_contrat.Liberation_non_qualification_europe = random.Next(0, 1) == 0 ? true : false;
							New_contrat.Liberation_relegation = random.Next(0, 2) == 1 ? true : false;

							if (random_durée <= 10)
							{
								durée = 1;
							}
							else if (random_durée <= 13)
							{
								durée = 2;
							}
							else
							{
								durée = 3;
							}

							if (durée == 2 && random.Next(0, 3) == 0)
							{
								// Gives a raise of 0.0 to 0.9 in steps of 0.1, and only for 2-year
								// contracts, one time in three.
								New_contrat.Augmentation_annuelle = (float)random.Next(0, 10) / 10;
							}

							if (random.Next(0, 4) == 0)
							{
								// One time in four, a release clause of 70% of the player's value
								// is added.
								New_contrat.Clause_liberatoire = (int)(joueur.Valeur * 0.7);
							}

							if (bje.Status == (byte)StatutJoueurContrat.AutreCentre)
							{
								New_contrat.Promesse = (byte)random.Next((int)TypePromesse.Titu, (int)TypePromesse.Cadre);
							}
							else
							{
								New_contrat.Promesse = (byte)random.Next((int)TypePromesse.Rempl, (int)TypePromesse.Cadre + 1);
							}

							randomChange = 4;
						}
						else
						{
							New_contrat.Responsabilite = Convert.ToByte(random.Next((int)ResponsabiliteJoueur.N, (int)ResponsabiliteJoueur.Star + 1));
							New_contrat.Voiture = false;
							New_contrat.Logement = false;
							New_contrat.Liberation_non_qualification_europe = false;
							New_contrat.Liberation_relegation = false;
							if (random_durée <= 8)
							{
								durée = 1;
							}
							else
							{
								durée = 2;
							}

							New_contrat.Augmentation_annuelle = 0;


							New_contrat.Promesse = (byte)random.Next(0, 1);
							randomChange = 10;
						}

						// The contract always ends on 1 July of the year durée years ahead. For
						// example, with now in year Y and durée 2, it ends on 1 July of Y+2.
						New_contrat.DateFinContrat = new DateTime(now.AddYears(durée).Year, 7, 1);
						// The start date is held back to the opening of the signing window when
						// the offer is made before it.
						New_contrat.DateDebutContrat = now < periode.DateDebutSignature ? periode.DateDebutSignature : now;
						New_contrat.DateEmissionContrat = now;

						// choixContrat scores how interesting the contract is to the player. The
						// salary loops below re-score it after each change.
						var choixContrat = (ContratChoixJoueur)ContratChoix.ContratChoix.RetournerUneInstanceDeContratChoix(New_contrat);

						// Competing proposals are raised first, so the returned best offer already
						// reflects them.
						int max_team_can_offer = AlignPendingContractsToTheCurrentOffer(New_contrat, joueur, bje.PrixMax);
						if (max_team_can_offer > 0 && max_team_can_offer <= bje.PrixMax)
						{
							// Outbids the best offer by 15%, else by 10%, staying below PrixMax,
							// else offers PrixMax. For example, with a best of 100,000 and PrixMax
							// 120,000 the offer is 115,000; with PrixMax 112,000 it is 110,000.
							if (max_team_can_offer * 1.15 < bje.PrixMax)
							{
								New_contrat.SalaireAnnuel = (int)(max_team_can_offer * 1.15);
							}
							else
							{
								if (max_team_can_offer * 1.1 < bje.PrixMax)
								{
									New_contrat.SalaireAnnuel = (int)(max_team_can_offer * 1.1);
								}
								else
								{
									New_contrat.SalaireAnnuel = bje.PrixMax;
								}
							}
						}
						else
						{
							// With no usable competing offer, the monthly salary is cut by 1,000
							// while interest stays above 80, and never from 1,500 or less.
							while (choixContrat.InteretGlobal > 80 && New_contrat.Salaire > 1500)
							{
								New_contrat.Salaire -= 1000;

								choixContrat.ReCalculerPointsApresChangementSalaire();
							}
						}


						if (choixContrat.InteretGlobal < 50)
						{
							// Raises the monthly salary in steps of 1,000 until interest reaches
							// 50, checking the annual salary against PrixMax before each step.
							while(choixContrat.InteretGlobal < 50 && New_contrat.SalaireAnnuel <= bje.PrixMax)
							{
								New_contrat.Salaire += 1000;

								choixContrat.ReCalculerPointsApresChangementSalaire();
							}							
						}

						Contrats_SVC.PersistContratJoueur(New_contrat);

						contrat_envoyé = true;

						// Records the player on the need and refreshes the need's nationality from
						// the player's two nationalities.
						bje.Joueurs.Add(idj);
						bje.Nationalite = BesoinJoueurEquipe_SVC.DonneNationalite(bje, joueur.EtatCivil.Nationalite, joueur.EtatCivil.Nationalite_bis);

						// Only one pending choisir_contrat event is kept per player. It is
						// scheduled 2 to 4 days ahead, because the upper bound 5 is exclusive.
						if (Evenement.rechercherEvenementsParArgIdEtFonction("choisir_contrat", idj).Count == 0)
						{
							var dateAjout = Partie_Memoire.DateActuelle.AddDays(random.Next(2, 5));
							Evenements_SVC.AjouterEvenement(0, dateAjout, new ChoisirContrat(), idj, 0, 0, 0, 0, 0, 0, 0, 0);
						}

						if (random.Next(0, randomChange) == 0)
						{
							Messagerie_SVC.EnvoyerRumeurDeSignature(joueur, equipe, choixContrat.Contrat, bje);
						}

						// Followed players also trigger an admin email to the user. The subject
						// resource key carries the sex suffix, and #j1 and #t1 are replaced by the
						// player and team names.
						if (JoueursSuivis_SVC.isJoueurSuivi(idj))
						{
							var expediteur = Localisation.GetStringFromResources("MESSAGE_ADMIN");

							var sexe = Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);

							var sujet = Localisation.GetStringFromResources("SUJET_MESSAGE_11_0" + sexe)
													.Replace("#j1", joueur.EtatCivil.NomCourt)
													.Replace("#t1", equipe.NomCourtEquipe);

							Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, expediteur, sujet, 11, 0, idj, bje.Id_equipe, 0, 0, 0, 0, 0, 0);
						}
					}
				}
			}
			catch (Exception ex)
			{
				// The log records whether periode was null, since periode is read when the start
				// date is set.
				Monitoring.Exception(ex, "GestionContrats > id_equipe:" + equipe.IdEquipe + ", periode null?" + (periode == null) + " > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
			}
			return contrat_envoyé;
		}

		/// <summary>
		/// Returns the best annual salary among the player's proposals, at least
		/// max_the_team_can_offer, or 0 when there are none. Along the way it raises and persists
		/// every lower competing proposal whose need still has room under its PrixMax.
		/// </summary>
		internal static int AlignPendingContractsToTheCurrentOffer(ContratJoueur offered, Joueur joueur, double max_the_team_can_offer)
		{
			List<ContratJoueur> propositions = Contrats_DAO.RechercherToutesLesPropositionsContratsJoueur(joueur.EtatCivil.IdJoueur, offered.Id_equipe);

			if (propositions.Count > 0)
			{
				// Proposals from the user's team and proposals with no linked need are left
				// untouched. This query runs lazily inside the foreach, after meilleureOffre is
				// set.
				var contratsAvecBesoin = propositions
											.Where(u => u.Id_equipe != Partie_Memoire.Equipe_id && u.IdBesoinAssocie > 0)
											.Select(u => new { Contract = u, Need = Contrats_Memoire.GetNeed(u.IdBesoinAssocie) });

				double meilleureOffre = Math.Max(max_the_team_can_offer, propositions.OrderByDescending(u => u.SalaireAnnuel).Select(u => u.SalaireAnnuel).FirstOrDefault());

				foreach (var item in contratsAvecBesoin)
				{
					// A proposal is raised only if its need's PrixMax is above its current salary
					// and the proposal is below the running best. It uses the same 15%, 10%,
					// PrixMax ladder as the caller.
					if (item.Need != null && item.Need.PrixMax > item.Contract.SalaireAnnuel && item.Contract.SalaireAnnuel < meilleureOffre)
					{
						if (meilleureOffre * 1.15 < item.Need.PrixMax)
						{
							item.Contract.SalaireAnnuel = (int)(meilleureOffre * 1.15);
						}
						else if (meilleureOffre * 1.1 < item.Need.PrixMax)
						{
							item.Contract.SalaireAnnuel = (int)(meilleureOffre * 1.1);
						}
						else
						{
							item.Contract.SalaireAnnuel = item.Need.PrixMax;
						}

						Contrats_SVC.PersistContratJoueur(item.Contract);

						// The running best climbs as proposals are raised, so later proposals are
						// pushed above earlier ones.
						if (item.Contract.SalaireAnnuel > meilleureOffre)
						{
							meilleureOffre = item.Contract.SalaireAnnuel;
						}
					}
				}

				return (int)meilleureOffre;
			}

			return 0;
		}

		/// <summary>
		/// Returns the highest annual salary among the proposals fetched for this player and team
		/// id, or 0 when there are none.
		/// </summary>
		private static int SalaireAnnuelMaxProposeParAutreEquipe(Joueur joueur, int IdTeamToExclude)
		{
			List<ContratJoueur> propositions = Contrats_DAO.RechercherToutesLesPropositionsContratsJoueur(joueur.EtatCivil.IdJoueur, IdTeamToExclude);

			if (propositions.Count > 0)
			{
				return propositions.OrderByDescending(u => u.SalaireAnnuel).Select(u => u.SalaireAnnuel).FirstOrDefault();
			}

			return 0;
		}

		private static bool EstCeQueLUtilisateurAContacteCeJoueur(Joueur joueur)
		{
			// False when the user has no team (Equipe_id 0 or less), without querying contracts.
			return Partie_Memoire.Equipe_id > 0 && Contrats_SVC.isContractSentBetweenPlayerTeam(joueur.EtatCivil.IdJoueur, Partie_Memoire.Equipe_id);
		}

		/// <summary>
		/// Proposes a trade in which the team with the need takes idj from the player's current
		/// team. In return it gives players from its own roster found for the same position and
		/// value, and draft picks may balance the deal.
		/// </summary>
		private static bool Send_Trade(BesoinJoueurEquipe bje, EquipeClub equipe, int idj, PeriodeRecrutement periode, Competition competition, CompetitionNiveauMoyen niveau)
		{
			bool trade_envoyé = false;

			try
			{
				var joueur = Joueurs_SVC.RechercherJoueurParId(idj);

				var random = Partie_Memoire.random;

				List<int> joueursAEchanger = BesoinJoueurEquipe_SVC.RechercheTradeJoueurAEchange(bje.Id_equipe, bje.Poste, joueur.Valeur);

				// No trade is built when no exchangeable player is found.
				if (joueursAEchanger.Count != 0)
				{
					var trade = new Trade_NBA
					{
						IdBesoin = bje.Id,
						Date = Partie_Memoire.DateActuelle,
						Idt1 = bje.Id_equipe,
						Idt2 = joueur.EtatCivil.IdEquipe
					};

					// The target player is added with the player's team first and the needing team
					// second. The exchanged players below use the reverse order.
					trade.AjouterJoueur(idj, trade.Idt2, trade.Idt1);

					var contratEnCours = Contrats_SVC.RechercherContratJoueurEnCours(idj);

					if (contratEnCours != null)
					{
						double moyenneJoueur = joueur.EtatCivil.Moyenne;
						double moyenneEchange = 0;
						int salairesEchange = 0;
						double ecart;

						for (int n = 0; n < joueursAEchanger.Count; n++)
						{
							trade.AjouterJoueur(joueursAEchanger[n], trade.Idt1, trade.Idt2);
							salairesEchange += Contrats_SVC.RechercherContratJoueurEnCours(joueursAEchanger[n]).SalaireAnnuel;
							moyenneEchange += Joueurs_SVC.RechercherJoueurEtatCivil(joueursAEchanger[n]).Moyenne;
						}

						moyenneEchange /= joueursAEchanger.Count;
						// ecart compares the average Moyenne of the offered players with the
						// target's. For example, a target at 11.0 against offered 12.0 and 11.2
						// gives 11.6 − 11.0 = 0.6.
						ecart = moyenneEchange - moyenneJoueur;

						// When the offered players are better (ecart above 0.2), or by a 1 in 6
						// chance, the player's team adds picks from the current year to 3 years
						// ahead. It adds two when ecart is above 0.51 and at least two picks
						// exist, otherwise one.
						if (ecart > 0.2 || random.Next(0, 6) == 1)
						{
							short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);
							List<DraftPick> picks = Drafts_SVC.rechercherDraftPickFromIdt(trade.Idt2, annee, annee + 3);

							if (ecart > 0.51 && picks.Count > 1)
							{
								for (int q = 0; q < 2; q++)
								{
									int id = picks[random.Next(0, picks.Count)].id;
									// The pick is redrawn until its id is not already in the
									// trade, so the second pick always differs from the first.
									while (trade.ListeJoueurs.FindIndex(u => u.IdDraft == id) > -1)
									{
										id = picks[random.Next(0, picks.Count)].id;
									}
									trade.AjouterDraft(id, trade.Idt2, trade.Idt1);
								}
							}
							else if (picks.Count > 0)
							{
								int id = picks[random.Next(0, picks.Count)].id;
								while (trade.ListeJoueurs.FindIndex(u => u.IdDraft == id) > -1)
								{
									id = picks[random.Next(0, picks.Count)].id;
								}
								trade.AjouterDraft(id, trade.Idt2, trade.Idt1);
							}
						}

						// When the target is better (ecart below −0.2), or by its own 1 in 6
						// chance, the needing team adds picks from a 2-year-ahead window. It adds
						// two when ecart is below −0.47. Both pick blocks can run in the same
						// trade.
						if (ecart < -0.2 || random.Next(0, 6) == 1)
						{
							short annee = Classements_SVC.GetLatestYearFromCompetitionOrYearStart(competition);
							List<DraftPick> picks = Drafts_SVC.rechercherDraftPickFromIdt(trade.Idt1, annee, annee + 2);

							if (ecart < -0.47 && picks.Count > 1)
							{
								for (int v = 0; v < 2; v++)
								{
									int id = picks[random.Next(0, picks.Count)].id;
									while (trade.ListeJoueurs.FindIndex(u => u.IdDraft == id) > -1)
									{
										id = picks[random.Next(0, picks.Count)].id;
									}
									trade.AjouterDraft(id, trade.Idt1, trade.Idt2);
								}
							}
							else if (picks.Count > 0)
							{
								int id = picks[random.Next(0, picks.Count)].id;
								while (trade.ListeJoueurs.FindIndex(u => u.IdDraft == id) > -1)
								{
									id = picks[random.Next(0, picks.Count)].id;
								}
								trade.AjouterDraft(id, trade.Idt1, trade.Idt2);
							}
						}

						if (ContratNBA_SVC.isTradeValide(trade))
						{
							// A valid trade is stored with state 3, and a ChoisirTrade event is
							// set 4 days ahead. The need moves to phase 3 and is persisted.
							trade.Etat = 3;
							ContratNBA_SVC.PersisterUnTrade(trade);

							trade_envoyé = true;

							if (random.Next(0, 3) == 0)
							{
								Messagerie_SVC.EnvoyerRumeurDeTrade(trade);
							}

							var dateEvenement = Partie_Memoire.DateActuelle.AddDays(4);
							Evenements_SVC.AjouterEvenement(0, dateEvenement.Day, dateEvenement.Month, dateEvenement.Year, new ChoisirTrade(), trade.Id, 0, 0, 0, 0, 0, 0, 0, 0);

							bje.Joueurs.Add(idj);
							bje.Phase = 3;
							BesoinJoueurEquipe_DAO.PersistBesoinJoueurEquipe(bje);
						}
						else
						{
							// An invalid trade, or a target without a running contract, is passed
							// to UpdateBesoinEquipeTrade with false instead of being persisted.
							BesoinJoueurEquipe_DAO.UpdateBesoinEquipeTrade(trade, false);
						}
					}
					else
					{
						BesoinJoueurEquipe_DAO.UpdateBesoinEquipeTrade(trade, false);
					}
				}
			}
			catch (Exception ex)
			{
				Monitoring.Exception(ex, "GestionContrats > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
			}

			return trade_envoyé;
		}

		/// <summary>
		/// Offers a free agent a medical replacement contract that copies salary, status,
		/// responsibility and promise from the injured player's running contract. If that player
		/// has no running contract, the resulting exception is logged and false is returned.
		/// </summary>
		public static bool Send_Contrat_Pigiste(BesoinJoueurEquipe bje, EquipeClub equipe, Joueur joueur_blesse, int id_joueur)
		{
			bool contrat_envoyé = false;

			try
			{
				if (id_joueur > 0 && !Contrats_SVC.isContractSentBetweenPlayerTeam(id_joueur, equipe.IdEquipe) && Contrats_SVC.rechercherContratSigneJoueur(id_joueur) == null)
				{
					var New_contrat = new ContratJoueurPigisteMedical();

					var joueur = Joueurs_SVC.RechercherJoueurParId(id_joueur);

					if (joueur.EtatCivil.IdEquipe == 0)
					{
						DateTime now = Partie_Memoire.DateActuelle;

						var random = Partie_Memoire.random;

						int random_durée = random.Next(1, 15);

						var contratBlesse = Contrats_SVC.RechercherContratJoueurEnCours(joueur_blesse.EtatCivil.IdJoueur);

						New_contrat.Prime = 0;
						New_contrat.Victoire_coupe = 0;
						New_contrat.Victoire_championnat = 0;
						New_contrat.Id_equipe = equipe.IdEquipe;
						New_contrat.Id_joueur = id_joueur;
						New_contrat.Salaire = contratBlesse.Salaire;
						New_contrat.Accepte = 2;
						New_contrat.Statut = contratBlesse.Statut;
						New_contrat.IdBesoinAssocie = bje.Id;
						New_contrat.IdJoueurBlesse = joueur_blesse.EtatCivil.IdJoueur;
						New_contrat.Responsabilite = contratBlesse.Responsabilite;

						New_contrat.Voiture = false;						
						New_contrat.Logement = false;						
						New_contrat.Liberation_non_qualification_europe = false;
						New_contrat.Liberation_relegation = false;
						New_contrat.Augmentation_annuelle = 0;
						New_contrat.Promesse = contratBlesse.Promesse;

						var randomChange = 6;
												
						// The term is always three years and ends on 1 July. It starts today, with
						// no check against a signing window.
						New_contrat.DateFinContrat = new DateTime(now.AddYears(3).Year, 7, 1);
						New_contrat.DateDebutContrat = now;
						New_contrat.DateEmissionContrat = now;

						Contrats_SVC.PersistContratJoueur(New_contrat);
						
						contrat_envoyé = true;

						if (Evenement.rechercherEvenementsParArgIdEtFonction("choisir_contrat", id_joueur).Count == 0)
						{
							var dateAjout = Partie_Memoire.DateActuelle.AddDays(random.Next(2, 5));
							Evenements_SVC.AjouterEvenement(0, dateAjout, new ChoisirContrat(), id_joueur, 0, 0, 0, 0, 0, 0, 0, 0);
						}

						// Rumour chance is 1 in 6.
						if (random.Next(0, randomChange) == 0)
						{
							Messagerie_SVC.EnvoyerRumeurDeSignature(joueur, equipe, New_contrat, bje);
						}

						if (JoueursSuivis_SVC.isJoueurSuivi(id_joueur))
						{
							var expediteur = Localisation.GetStringFromResources("MESSAGE_ADMIN");
							var sexe = Design_SVC.RechercherStringSexe(joueur.EtatCivil.Sexe);
							var sujet = Localisation.GetStringFromResources("SUJET_MESSAGE_11_0" + sexe).Replace("#j1", joueur.EtatCivil.NomCourt).Replace("#t1", equipe.NomCourtEquipe);

							Messagerie_SVC.envoyerEmail(Partie_Memoire.DateActuelle, expediteur, sujet, 11, 0, id_joueur, equipe.IdEquipe, 0, 0, 0, 0, 0, 0);
						}
					}
				}
			}
			catch (Exception ex)
			{
				Monitoring.Exception(ex, "GestionContrats > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
			}


			return contrat_envoyé;
		}

		/// <summary>
		/// Computes a salary and a second amount for a transfer offer, then sends both with the
		/// transfer's player, emitting team and id to EnvoyerContratJoueur5Majeur. Any exception is
		/// logged and nothing is sent.
		/// </summary>
		public static void EnvoyerOffreTransfert(Transfert ts)
		{
			try
			{
				var emetteur = EquipesClubs_SVC.RechercherEquipeParId(ts.Idt_Emission);
				
				int salaire = 0;
				int augmentation;
				int augmentation_adapatee = 0;
				int ofsetBudget = 0;
				try
				{
					// When the budget salary lookup throws, the bare catch treats the offset as 0.
					ofsetBudget = Budgets_SVC.RechercherSalaireParEquipe(emetteur.IdEquipe, true, false);
				}
				catch 
				{
					ofsetBudget = 0;
				}

				// The offset is monthly, so it is multiplied by 12 before being taken off the
				// payroll.
				int currentMasseSalariale = emetteur.MasseSalariale - (12 * ofsetBudget);
				

				if (emetteur.MasseSalariale > 3500000)
				{
					augmentation_adapatee = 3;
				}
				else if (emetteur.MasseSalariale > 3000000)
				{
					augmentation_adapatee = 2;
				}
				else if (emetteur.MasseSalariale > 2000000)
				{
					augmentation_adapatee = 1;
				}
				else
				{
					augmentation_adapatee = 0;
				}

				// The divisor is at least 1. For example, payroll 3,200,000 with offset 100,000
				// gives 2,000,000; tier 2 and 8 players give 10 − 8 + 2 = 4, so moyenne is
				// 500,000.
				int extra = Math.Max(1, 10 - emetteur.ListeJoueurs.Count + augmentation_adapatee);

				// currentMasseSalariale / extra is integer division, so the remainder is dropped
				// before the conversion.
				double moyenne = Math.Round(Convert.ToDouble(currentMasseSalariale / extra), 0);

				augmentation_adapatee = 0;

				var ra1 = Partie_Memoire.random;

				// For championship id 44 the tier stays 0, so no tier bonus is added.
				if (emetteur.ChampionnatId != 44)
				{
					if (emetteur.MasseSalariale > 5000000)
					{
						augmentation_adapatee = 8;
					}
					else if (emetteur.MasseSalariale > 4500000)
					{
						augmentation_adapatee = 7;
					}
					else if (emetteur.MasseSalariale > 4000000)
					{
						augmentation_adapatee = 6;
					}
					else if (emetteur.MasseSalariale > 3500000)
					{
						augmentation_adapatee = 5;
					}
					else if (emetteur.MasseSalariale > 3000000)
					{
						augmentation_adapatee = 4;
					}
					else if (emetteur.MasseSalariale > 2500000)
					{
						augmentation_adapatee = 3;
					}
					else if (emetteur.MasseSalariale > 2000000)
					{
						augmentation_adapatee = 2;
					}
					else if (emetteur.MasseSalariale > 1500000)
					{
						augmentation_adapatee = 1;
					}
					else
					{
						augmentation_adapatee = 0;
					}
				}
				else
				{
					augmentation_adapatee = 0;
				}

				// The salary is moyenne plus 0–9,999 plus t(t+1) times 13,000–27,999. In the
				// example, payroll 3,200,000 gives t = 4, adding 20 × that draw (260,000 to
				// 559,980).
				salaire = Convert.ToInt32(Math.Round(Convert.ToDouble(moyenne + ra1.Next(0, 10000) + augmentation_adapatee * (augmentation_adapatee + 1) * ra1.Next(13000, 28000)), 0));

				// The second amount is 13 × (salaire + 24,000).
				augmentation = Convert.ToInt32(13 * (salaire + 24000));

				EnvoyerContratJoueur5Majeur(salaire, ts.Id_Joueur, ts.Idt_Emission, augmentation, ts.Id);
			}
			catch (Exception ex)
			{
				Monitoring.Exception(ex, "GestionContrats > " + MethodInfoHelper.GetCurrentMethod(), Partie_Memoire.DateActuelle);
			}
		}

		public static void Espoir_choix(SQLiteConnection connev, int argid)
		{
		}
	}
}
