/*
 * Looks in an SQLite database for rows whose id columns point at ids absent from the referenced
 * table, then removes or resets them in one transaction. Ceck first loads every id of nine tables
 * into in-memory string lists. It then checks tabCausali, tabDettagli, tabMetodi, tabOperazioni
 * and tabMovimenti in that order, dropping each flagged id from its list so that rows depending on
 * it are flagged too. A second connection writes 'N' into some movement columns, deletes the
 * flagged movements and parent rows, and commits. The returned count and a console log report what
 * was found.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Windows.Forms;

namespace DaltaZa
{
    /// <summary>
    /// Holds no fields; every working list is local to Ceck, so each call starts from a fresh read
    /// of the database and calls share no state.
    /// </summary>
    public class ToolCeckIntegrita
    {
        /// <summary>
        /// Takes an SQLite connection string and opens it twice, first only to read and then to
        /// write. The result is the number of broken references found; when it is zero every repair
        /// list is empty, so the write phase runs no statement before committing.
        /// </summary>
        public int Ceck(string Connessione)
        {
            // Counts broken references, not rows: a tabMovimenti row with both idUtente and
            // idLuogo missing adds 2.
            int ContProblemi = 0;
            string SQLStatement;
            // The eight movimentiDaEliminare lists hold idLegame values, not movement ids.
            // ContiOperazioni, Causali and Dettagli feed DELETE statements, while Utenti,
            // Beneficiari, Luoghi, CausaliSP and DettagliSP feed UPDATEs that set one column to
            // 'N'. Values can repeat within a list.
            List<string> movimentiDaEliminareContiOperazioni = new List<string>();
            List<string> movimentiDaEliminareUtenti = new List<string>();
            List<string> movimentiDaEliminareBeneficiari = new List<string>();
            List<string> movimentiDaEliminareLuoghi = new List<string>();
            List<string> movimentiDaEliminareCausali = new List<string>();
            List<string> movimentiDaEliminareDettagli = new List<string>();
            List<string> movimentiDaEliminareCausaliSP = new List<string>();
            List<string> movimentiDaEliminareDettagliSP = new List<string>();
            // Ids of parent rows flagged by the checks below; each list is deleted from its own
            // table in the write phase.
            List<string> causaliDaEliminare = new List<string>();
            List<string> dettagliDaEliminare = new List<string>();
            List<string> metodiDaEliminare = new List<string>();
            List<string> operazioniDaEliminare = new List<string>();
            // Each Esistenti list holds all ids of one table as strings and is filled before any
            // check. Lookups use List.Find, a linear scan, so the movement check costs roughly
            // rows times list size for each tested column.
            List<string> gruppiEsistenti = new List<string>();
            List<string> utentiEsistenti = new List<string>();
            List<string> causaliEsistenti = new List<string>();
            List<string> dettagliEsistenti = new List<string>();
            List<string> beneficiariEsistenti = new List<string>();
            List<string> luoghiEsistenti = new List<string>();
            List<string> metodiEsistenti = new List<string>();
            List<string> operazioniEsistenti = new List<string>();
            List<string> contiEsistenti = new List<string>();

            // Read phase: this connection carries no transaction and is disposed before the write
            // connection opens, so no reader is still open when updates begin.
            using (var cn = new SQLiteConnection(Connessione))
            {
                
                cn.Open();
                // One command is reused for every query; each reader is disposed at the end of its
                // using block before CommandText changes and the next ExecuteReader runs.
                using (SQLiteCommand cmd = new SQLiteCommand("", cn))
                {
                    #region inserimento idGruppi
                    // All id lists must be complete before the checks start. An empty table leaves
                    // its list empty, and then every reference to that table is reported as
                    // missing.
                    SQLStatement = "SELECT IdGruppo FROM tabGruppi";
                    cmd.CommandText = SQLStatement;
                    using (var dr = cmd.ExecuteReader())
                    {
                        // HasRows is only a guard; on an empty result Read would return false at
                        // once and the list would stay empty either way.
                        if (dr.HasRows == true)
                        {
                            while (dr.Read())
                            {
                                gruppiEsistenti.Add(dr["IdGruppo"].ToString());

                            }
                        }
                    }
                    #endregion
                    #region inserimento idCausali
                    SQLStatement = "SELECT IdCausale FROM tabCausali";
                    cmd.CommandText = SQLStatement;
                    using (var dr = cmd.ExecuteReader())
                    {
                        if (dr.HasRows == true)
                        {
                            while (dr.Read())
                            {
                                causaliEsistenti.Add(dr["IdCausale"].ToString());

                            }
                        }
                    }
                    #endregion
                    #region inserimento idDettaglio
                    SQLStatement = "SELECT IdDettaglio FROM tabDettagli";
                    cmd.CommandText = SQLStatement;
                    using (var dr = cmd.ExecuteReader())
                    {
                        if (dr.HasRows == true)
                        {
                            while (dr.Read())
                            {
                                dettagliEsistenti.Add(dr["IdDettaglio"].ToString());

                            }
                        }
                    }
                    #endregion
                    #region inserimento idBeneficiario
                    SQLStatement = "SELECT IdBeneficiario FROM tabBeneficiari";
                    cmd.CommandText = SQLStatement;
                    using (var dr = cmd.ExecuteReader())
                    {
                        if (dr.HasRows == true)
                        {
                            while (dr.Read())
                            {
                                beneficiariEsistenti.Add(dr["IdBeneficiario"].ToString());

                            }
                        }
                    }
                    #endregion
                    #region inserimento idLuoghi
                    SQLStatement = "SELECT IdLuogo FROM tabLuoghi";
                    cmd.CommandText = SQLStatement;
                    using (var dr = cmd.ExecuteReader())
                    {
                        if (dr.HasRows == true)
                        {
                            while (dr.Read())
                            {
                                luoghiEsistenti.Add(dr["IdLuogo"].ToString());

                            }
                        }
                    }
                    #endregion
                    #region inserimento idUtenti
                    SQLStatement = "SELECT IdUtente FROM tabUtenti";
                    cmd.CommandText = SQLStatement;
                    using (var dr = cmd.ExecuteReader())
                    {
                        if (dr.HasRows == true)
                        {
                            while (dr.Read())
                            {
                                utentiEsistenti.Add(dr["IdUtente"].ToString());

                            }
                        }
                    }
                    #endregion
                    #region inserimento idMetodi
                    SQLStatement = "SELECT IdMetodo FROM tabMetodi";
                    cmd.CommandText = SQLStatement;
                    using (var dr = cmd.ExecuteReader())
                    {
                        if (dr.HasRows == true)
                        {
                            while (dr.Read())
                            {
                                metodiEsistenti.Add(dr["IdMetodo"].ToString());

                            }
                        }
                    }
                    #endregion
                    #region inserimento idOperazioni
                    SQLStatement = "SELECT IdOperazione FROM tabOperazioni";
                    cmd.CommandText = SQLStatement;
                    using (var dr = cmd.ExecuteReader())
                    {
                        if (dr.HasRows == true)
                        {
                            while (dr.Read())
                            {
                                operazioniEsistenti.Add(dr["IdOperazione"].ToString());

                            }
                        }
                    }
                    #endregion
                    #region inserimento idConti
                    SQLStatement = "SELECT IdConto FROM tabConti";
                    cmd.CommandText = SQLStatement;
                    using (var dr = cmd.ExecuteReader())
                    {
                        if (dr.HasRows == true)
                        {
                            while (dr.Read())
                            {
                                contiEsistenti.Add(dr["IdConto"].ToString());

                            }
                        }
                    }
                    #endregion
                    #region verifica gruppo causali

                    
                    // Causali with idGruppo 'N' are excluded by the WHERE, so 'N' is accepted as a
                    // group value; any other idGruppo not in tabGruppi flags the causale. Find
                    // returns null when nothing matches, which is how absence is detected here and
                    // in every check below.
                    SQLStatement = "SELECT idCausale,idGruppo,idTipoMovimento,Causale,idStato,Variato FROM tabCausali WHERE idGruppo <> 'N'";
                    cmd.CommandText = SQLStatement;
                    using (var dr = cmd.ExecuteReader())
                    {
                        Console.WriteLine("CAUSALI:");
                        if (dr.HasRows == true)
                        {
                            while (dr.Read())
                            {
                                if (gruppiEsistenti.Find(x => x == dr["idGruppo"].ToString()) == null)
                                {
                                    
                                    // Flagged ids are also written to the console, one per line
                                    // under a heading, so the log shows what the write phase will
                                    // act on.
                                    Console.WriteLine(dr["idCausale"].ToString());
                                    causaliDaEliminare.Add(dr["idCausale"].ToString());
                                    ContProblemi += 1;
                                }

                            }
                        }
                    }
                    // Removing flagged causali before reading tabDettagli makes the checks
                    // cascade. For example, if causale C7 sits in a missing group, every dettaglio
                    // with idCausale C7 and every movement whose idCausale or idCausaleSP is C7 is
                    // flagged as well.
                    for (int i = 0; i < causaliDaEliminare.Count; i++)
                    {
                        causaliEsistenti.Remove(causaliDaEliminare[i]);
                    }

                    // No value is exempted here: a dettaglio passes only when its idCausale is
                    // among the causali ids that survived the previous step.
                    SQLStatement = "SELECT idDettaglio,  idCausale,  idClassificazione, idFiscale, Dettaglio,  idStato, Variato FROM tabDettagli";
                    cmd.CommandText = SQLStatement;
                    using (var dr = cmd.ExecuteReader())
                    {
                        Console.WriteLine("DETTAGLI:");
                        if (dr.HasRows == true)
                        {
                            while (dr.Read())
                            {
                                if (causaliEsistenti.Find(x => x == dr["idCausale"].ToString()) == null)
                                {
                                    
                                    Console.WriteLine(dr["idDettaglio"].ToString());
                                    dettagliDaEliminare.Add(dr["idDettaglio"].ToString());
                                    ContProblemi += 1;
                                }

                            }
                        }
                    }
                    // Pruned so that movements pointing at a dettaglio of a dropped causale are
                    // also caught in the movement scan.
                    for (int i = 0; i < dettagliDaEliminare.Count; i++)
                    {
                        dettagliEsistenti.Remove(dettagliDaEliminare[i]);
                    }

                    // tabMetodi rows are tested against tabConti; contiEsistenti is never pruned,
                    // so this check depends only on the database and not on earlier results.
                    SQLStatement = "SELECT idMetodo,idConto,idUtente, idStato, Metodo, Note FROM tabMetodi";
                    cmd.CommandText = SQLStatement;
                    using (var dr = cmd.ExecuteReader())
                    {
                        Console.WriteLine("METODI:");
                        if (dr.HasRows == true)
                        {
                            while (dr.Read())
                            {
                                if (contiEsistenti.Find(x => x == dr["idConto"].ToString()) == null)
                                {
                                    
                                    Console.WriteLine(dr["idMetodo"].ToString());
                                    metodiDaEliminare.Add(dr["idMetodo"].ToString());
                                    ContProblemi += 1;
                                }

                            }
                        }
                    }
                    // This pruning must stay before the tabOperazioni query, because it is what
                    // flags operations whose idMetodo belongs to a metodo about to be deleted.
                    for (int i = 0; i < metodiDaEliminare.Count; i++)
                    {
                        metodiEsistenti.Remove(metodiDaEliminare[i]);
                    }

                    SQLStatement = "SELECT idOperazione, idMetodo, idTipoMovimento, idStato, Operazione, Note, idCausale, idDettaglio FROM tabOperazioni";
                    cmd.CommandText = SQLStatement;
                    using (var dr = cmd.ExecuteReader())
                    {
                        Console.WriteLine("OPERAZIONI:");
                        if (dr.HasRows == true)
                        {
                            while (dr.Read())
                            {
                                // An operation is flagged when its idMetodo is not among the
                                // surviving metodi, whether that metodo never existed or was
                                // flagged just above.
                                if (metodiEsistenti.Find(x => x == dr["idMetodo"].ToString()) == null)
                                {
                                    Console.WriteLine(dr["idOperazione"].ToString());
                                    operazioniDaEliminare.Add(dr["idOperazione"].ToString());
                                    ContProblemi += 1;
                                }

                            }
                        }
                    }
                    // Pruned before the movement scan so movements whose idOperazione is about to
                    // be deleted are deleted with it.
                    for (int i = 0; i < operazioniDaEliminare.Count; i++)
                    {
                        operazioniEsistenti.Remove(operazioniDaEliminare[i]);
                    }

                    List<string> contiLegatiDaEliminare = new List<string>();
                    SQLStatement = "SELECT idConto, idTipoConto, idStato, idValuta, Saldo, Data, Conto, NoteConto, Tipologia, idContoLegato FROM tabConti";
                    cmd.CommandText = SQLStatement;
                    using (var dr = cmd.ExecuteReader())
                    {
                        Console.WriteLine("CONTO LEGATO:");
                        if (dr.HasRows == true)
                        {
                            while (dr.Read())
                            {
                                if (contiEsistenti.Find(x => x == dr["idContoLegato"].ToString()) == null)
                                {
                                    
                                    Console.WriteLine(dr["idConto"].ToString());
                                    contiLegatiDaEliminare.Add(dr["idConto"].ToString());
                                }

                            }
                        }
                    }
                    #endregion
                    #region verifica movimenti

                    // Every movement row is tested against ten references independently. Each
                    // failing test adds the row's idLegame to a list and increments the counter,
                    // so one row can enter several lists, or the same list more than once.
                    SQLStatement = @"SELECT idMovimento, idTipoMovimento, idStatoMovimento, idLegame, idConto, idConto2, idOperazione, 
                    idUtente, idBeneficiario, idLuogo, idCausale, idDettaglio, idCausaleSP, idDettaglioSP FROM tabMovimenti";
                    cmd.CommandText = SQLStatement;
                    using (var dr = cmd.ExecuteReader())
                    {
                        Console.WriteLine("MOVIMENTI:");
                        if (dr.HasRows == true)
                        {
                            while (dr.Read())
                            {
                                
                                // idConto, idConto2 and idOperazione failures share one list, so a
                                // row failing all three adds its idLegame three times; the
                                // repeated DELETEs then affect no rows.
                                if (contiEsistenti.Find(x => x == dr["idConto"].ToString()) == null)
                                {
                                    // Movement log lines name the failing column and the missing
                                    // id, not the movement itself.
                                    Console.WriteLine("Conto " + dr["idConto"].ToString());
                                    movimentiDaEliminareContiOperazioni.Add(dr["idLegame"].ToString());
                                    ContProblemi += 1;
                                }
                                    
                                if (contiEsistenti.Find(x => x == dr["idConto2"].ToString()) == null)
                                {
                                    Console.WriteLine("Conto2 " + dr["idConto2"].ToString());
                                    movimentiDaEliminareContiOperazioni.Add(dr["idLegame"].ToString());
                                    ContProblemi += 1;
                                }
                                // Of the ten tests only this one exempts 'N', so an idOperazione
                                // of 'N' passes whether or not tabOperazioni contains it.
                                if (operazioniEsistenti.Find(x => x == dr["idOperazione"].ToString()) == null && dr["idOperazione"].ToString()!= "N")
                                {

                                    Console.WriteLine("Operazione " + dr["idOperazione"].ToString());
                                    movimentiDaEliminareContiOperazioni.Add(dr["idLegame"].ToString());
                                    ContProblemi += 1;

                                }
                                // A missing idUtente, idBeneficiario or idLuogo does not remove
                                // the movement; its idLegame goes to a list whose UPDATE later
                                // overwrites just that column with 'N'.
                                if (utentiEsistenti.Find(x => x == dr["idUtente"].ToString()) == null)
                                {

                                    Console.WriteLine("Utente " + dr["idUtente"].ToString());
                                    movimentiDaEliminareUtenti.Add(dr["idLegame"].ToString());
                                    ContProblemi += 1;

                                }
                                if (beneficiariEsistenti.Find(x => x == dr["idBeneficiario"].ToString()) == null)
                                {
                                    Console.WriteLine("Beneficiario " + dr["idBeneficiario"].ToString());
                                    movimentiDaEliminareBeneficiari.Add(dr["idLegame"].ToString());
                                    ContProblemi += 1;
                                }
                                if (luoghiEsistenti.Find(x => x == dr["idLuogo"].ToString()) == null)
                                {
                                    Console.WriteLine("Luogo " + dr["idLuogo"].ToString());
                                    movimentiDaEliminareLuoghi.Add(dr["idLegame"].ToString());
                                    ContProblemi += 1;
                                }
                                // idCausale and idDettaglio are tested against the pruned lists,
                                // so references to causali and dettagli flagged above fail here
                                // too and lead to the movement being deleted.
                                if (causaliEsistenti.Find(x => x == dr["idCausale"].ToString()) == null)
                                {
                                    Console.WriteLine("Causale " + dr["idCausale"].ToString());
                                    movimentiDaEliminareCausali.Add(dr["idLegame"].ToString());
                                    ContProblemi += 1;
                                }
                                if (dettagliEsistenti.Find(x => x == dr["idDettaglio"].ToString()) == null)
                                {
                                    Console.WriteLine("Dettaglio " + dr["idDettaglio"].ToString());
                                    movimentiDaEliminareDettagli.Add(dr["idLegame"].ToString());
                                    ContProblemi += 1;
                                }
                                // The SP columns use the same pruned lists, but a failure here
                                // only resets the column to 'N' in the write phase instead of
                                // deleting the movement.
                                if (causaliEsistenti.Find(x => x == dr["idCausaleSP"].ToString()) == null)
                                {
                                    Console.WriteLine("Causale SP " + dr["idCausaleSP"].ToString());
                                    movimentiDaEliminareCausaliSP.Add(dr["idLegame"].ToString());
                                    ContProblemi += 1;
                                }
                                if (dettagliEsistenti.Find(x => x == dr["idDettaglioSP"].ToString()) == null)
                                {
                                    Console.WriteLine("Dettaglio SP " + dr["idDettaglioSP"].ToString());
                                    movimentiDaEliminareDettagliSP.Add(dr["idLegame"].ToString());
                                    ContProblemi += 1;
                                }
                                
                            }
                        }
                    }
                    #endregion

                }

            }

            // Write phase: every change runs inside one transaction on a new connection. If any
            // statement throws, Commit is skipped and disposing the uncommitted transaction rolls
            // all of it back.
            using (var cn = new SQLiteConnection(Connessione))
            {

                cn.Open();
                using (var transaction = cn.BeginTransaction())
                using (SQLiteCommand cmd = new SQLiteCommand("", cn, transaction))
                {
                    // Updates and deletes match on idLegame, so every tabMovimenti row sharing
                    // that value is changed, not only the row that failed the check.
                    SQLStatement = "UPDATE tabMovimenti SET idUtente = 'N' WHERE idLegame = @idLegame";
                    cmd.CommandText = SQLStatement;
                    for(int i=0; i< movimentiDaEliminareUtenti.Count; i++)
                    {
                        // Parameters are cleared after each run so the next iteration binds one
                        // fresh @idLegame rather than adding a second parameter of the same name
                        // to the command.
                        cmd.Parameters.AddWithValue("@idLegame", movimentiDaEliminareUtenti[i]);
                        cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();
                    }
                    // Same pattern for idLuogo, idBeneficiario, idCausaleSP and idDettaglioSP;
                    // each list is applied only to its own column.
                    SQLStatement = "UPDATE tabMovimenti SET idLuogo = 'N' WHERE idLegame = @idLegame";
                    cmd.CommandText = SQLStatement;
                    for (int i = 0; i < movimentiDaEliminareLuoghi.Count; i++)
                    {
                        cmd.Parameters.AddWithValue("@idLegame", movimentiDaEliminareLuoghi[i]);
                        cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();
                    }
                    SQLStatement = "UPDATE tabMovimenti SET idBeneficiario = 'N' WHERE idLegame = @idLegame";
                    cmd.CommandText = SQLStatement;
                    for (int i = 0; i < movimentiDaEliminareBeneficiari.Count; i++)
                    {
                        cmd.Parameters.AddWithValue("@idLegame", movimentiDaEliminareBeneficiari[i]);
                        cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();
                    }
                    SQLStatement = "UPDATE tabMovimenti SET idCausaleSP = 'N' WHERE idLegame = @idLegame";
                    cmd.CommandText = SQLStatement;
                    for (int i = 0; i < movimentiDaEliminareCausaliSP.Count; i++)
                    {
                        cmd.Parameters.AddWithValue("@idLegame", movimentiDaEliminareCausaliSP[i]);
                        cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();
                    }
                    SQLStatement = "UPDATE tabMovimenti SET idDettaglioSP = 'N' WHERE idLegame = @idLegame";
                    cmd.CommandText = SQLStatement;
                    for (int i = 0; i < movimentiDaEliminareDettagliSP.Count; i++)
                    {
                        cmd.Parameters.AddWithValue("@idLegame", movimentiDaEliminareDettagliSP[i]);
                        cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();
                    }

                    /*elimino movimenti*/
                    SQLStatement = "DELETE FROM tabMovimenti WHERE idLegame = @idLegame";
                    // Updates run before deletes, so a movement that is both reset and deleted
                    // ends up deleted either way; the order of the three delete loops does not
                    // change the result.
                    cmd.CommandText = SQLStatement;
                    for (int i = 0; i < movimentiDaEliminareContiOperazioni.Count; i++)
                    {
                        cmd.Parameters.AddWithValue("@idLegame", movimentiDaEliminareContiOperazioni[i]);
                        cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();
                    }
                    // Repeats across the delete lists do no harm: once the rows for an idLegame
                    // are gone, later DELETEs for it match nothing.
                    SQLStatement = "DELETE FROM tabMovimenti WHERE idLegame = @idLegame";
                    cmd.CommandText = SQLStatement;
                    for (int i = 0; i < movimentiDaEliminareCausali.Count; i++)
                    {
                        cmd.Parameters.AddWithValue("@idLegame", movimentiDaEliminareCausali[i]);
                        cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();
                    }
                    SQLStatement = "DELETE FROM tabMovimenti WHERE idLegame = @idLegame";
                    cmd.CommandText = SQLStatement;
                    for (int i = 0; i < movimentiDaEliminareDettagli.Count; i++)
                    {
                        cmd.Parameters.AddWithValue("@idLegame", movimentiDaEliminareDettagli[i]);
                        cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();
                    }

                    /*elimino causali */
                    SQLStatement = "DELETE FROM tabCausali WHERE idCausale = @idCausale";
                    // Causali are removed after the movements that referenced them, inside the
                    // same transaction, so the movements and their causale disappear together on
                    // commit.
                    cmd.CommandText = SQLStatement;
                    for (int i = 0; i < causaliDaEliminare.Count; i++)
                    {
                        cmd.Parameters.AddWithValue("@idCausale", causaliDaEliminare[i]);
                        cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();
                    }


                    /*elimino dettagli */
                    SQLStatement = "DELETE FROM tabDettagli WHERE idDettaglio = @idDettaglio";
                    // Removes dettagli flagged through a dropped causale as well as those whose
                    // idCausale was missing from the start.
                    cmd.CommandText = SQLStatement;
                    for (int i = 0; i < dettagliDaEliminare.Count; i++)
                    {
                        cmd.Parameters.AddWithValue("@idDettaglio", dettagliDaEliminare[i]);
                        cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();
                    }
                    /*elimino operazioni */
                    SQLStatement = "DELETE FROM tabOperazioni WHERE idOperazione = @idOperazione";
                    // Removes operations whose idMetodo failed the check, including those of
                    // metodi deleted below.
                    cmd.CommandText = SQLStatement;
                    for (int i = 0; i < operazioniDaEliminare.Count; i++)
                    {
                        cmd.Parameters.AddWithValue("@idOperazione", operazioniDaEliminare[i]);
                        cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();
                    }
                    /*elimino metodi */
                    SQLStatement = "DELETE FROM tabMetodi WHERE idMetodo = @idMetodo";
                    // Removes metodi flagged for an idConto absent from tabConti.
                    cmd.CommandText = SQLStatement;
                    for (int i = 0; i < metodiDaEliminare.Count; i++)
                    {
                        cmd.Parameters.AddWithValue("@idMetodo", metodiDaEliminare[i]);
                        cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();
                    }

                    // Until here every change is pending; committing makes all updates and deletes
                    // visible at once, and an exception before this line leaves the database
                    // unchanged.
                    transaction.Commit();
                }
            }


            // The total counts references, not rows. For example, one causale in a missing group,
            // one of its dettagli, and one movement whose idCausale and idDettaglio use them, with
            // every other column valid, give 1 + 1 + 2 = 4.
            Console.WriteLine("TOTALE PROBLEMI " + ContProblemi.ToString());
            return ContProblemi;
        }
    }
}
