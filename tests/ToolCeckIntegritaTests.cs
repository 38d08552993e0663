/*
 * Tests the integrity check against a throwaway database built from the program's schema script
 * and seeded with broken references. Each test builds its own database and runs Ceck on its
 * connection string. It then reads the tables back with single-value queries to see what was reset
 * or deleted. One test checks the returned count, the surviving rows, and that a second run finds
 * nothing. The other blocks a delete with a trigger and checks that the failed run leaves the data
 * as it was.
 */
using System;
using System.Data.SQLite;
using System.IO;
using Xunit;

namespace DaltaZa.Tests
{
    public class ToolCeckIntegritaTests
    {
        // A database made from the program's schema, with one broken reference of each kind.
        private static string CreaDatabase()
        {
            // A new GUID-named file in the temp folder keeps each test's data apart, and SQLite
            // creates the file when it is first opened.
            string Connessione = "Data Source=" + Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".db");
            // The schema script is read from the test assembly's base directory, so it has to be
            // copied there with the build.
            Esegui(Connessione, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DaltaZa.sql")));
            // References ending in 9 point at rows that do not exist, while rows pointing at 'N'
            // are expected to survive, so 'N' serves as the no-link value.
            Esegui(Connessione, @"
                INSERT INTO tabGruppi VALUES ('G1');
                INSERT INTO tabCausali (idCausale, idGruppo) VALUES ('C1', 'G1'), ('C2', 'G9'), ('C3', 'N');
                INSERT INTO tabDettagli (idDettaglio, idCausale) VALUES ('D1', 'C1'), ('D2', 'C2');
                INSERT INTO tabConti (idConto, idContoLegato) VALUES ('K1', 'K1'), ('K2', 'K9');
                INSERT INTO tabMetodi (idMetodo, idConto) VALUES ('M1', 'K1'), ('M2', 'K9');
                INSERT INTO tabOperazioni (idOperazione, idMetodo) VALUES ('O1', 'M1'), ('O2', 'M2');
                INSERT INTO tabUtenti VALUES ('U1');
                INSERT INTO tabBeneficiari VALUES ('B1');
                INSERT INTO tabLuoghi VALUES ('L1');
                INSERT INTO tabMovimenti (idMovimento, idLegame, idConto, idConto2, idOperazione, idUtente, idBeneficiario, idLuogo,
                    idCausale, idDettaglio, idCausaleSP, idDettaglioSP) VALUES
                    ('1', 'A', 'K1', 'K1', 'N', 'U1', 'B1', 'L1', 'C1', 'D1', 'N', 'N'),
                    ('2', 'B', 'K1', 'K1', 'O1', 'U1', 'B1', 'L1', 'C1', 'D1', 'N', 'N'),
                    ('3', 'B', 'K1', 'K9', 'O1', 'U1', 'B1', 'L1', 'C1', 'D1', 'N', 'N'),
                    ('4', 'C', 'K1', 'K1', 'O1', 'U9', 'B9', 'L9', 'C1', 'D1', 'C9', 'D9'),
                    ('5', 'D', 'K1', 'K1', 'O1', 'U1', 'B1', 'L1', 'C2', 'D2', 'N', 'N'),
                    ('6', 'E', 'K1', 'K1', 'O2', 'U1', 'B1', 'L1', 'C1', 'D1', 'N', 'N');");
            return Connessione;
        }

        /// <summary>
        /// Each call opens its own connection, and ExecuteNonQuery runs every statement in the
        /// string, which the multi-statement seed script relies on.
        /// </summary>
        private static void Esegui(string Connessione, string SQLStatement)
        {
            using (var cn = new SQLiteConnection(Connessione))
            using (var cmd = new SQLiteCommand(SQLStatement, cn))
            {
                cn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns the first column of the first row as text, so every query here is written to
        /// yield a single value.
        /// </summary>
        private static string Leggi(string Connessione, string SQLStatement)
        {
            using (var cn = new SQLiteConnection(Connessione))
            using (var cmd = new SQLiteCommand(SQLStatement, cn))
            {
                cn.Open();
                return cmd.ExecuteScalar().ToString();
            }
        }

        [Fact]
        public void CeckContaResettaEEliminaIRiferimentiRotti()
        {
            string Connessione = CreaDatabase();

            // C2 (missing group), D2 and transaction D through C2, M2 (missing account), O2 and
            // transaction E through M2, K9 on B, and five optional links on C.
            Assert.Equal(13, new ToolCeckIntegrita().Ceck(Connessione));

            // Only movements 1 and 4 are left. Movements 2 and 3 share link B and are both gone,
            // though only 3 points at K9. Movement 4 keeps its row with its five missing
            // references set to 'N'.
            Assert.Equal("1 U1 B1 L1 N N,4 N N N N N", Leggi(Connessione, @"SELECT group_concat(Riga) FROM (SELECT idMovimento||' '||idUtente||' '||idBeneficiario||' '||
                idLuogo||' '||idCausaleSP||' '||idDettaglioSP AS Riga FROM tabMovimenti ORDER BY idMovimento)"));
            // C3 survives with group 'N', and K2 is kept still pointing at K9. The inner ORDER BY
            // subqueries fix the order of the joined lists.
            Assert.Equal("C1 C3 N|D1 N|M1|O1|K1 K2 K9", Leggi(Connessione, @"SELECT
                (SELECT group_concat(idCausale, ' ') FROM (SELECT idCausale FROM tabCausali ORDER BY 1)) || '|' ||
                (SELECT group_concat(idDettaglio, ' ') FROM (SELECT idDettaglio FROM tabDettagli ORDER BY 1)) || '|' ||
                (SELECT group_concat(idMetodo, ' ') FROM tabMetodi) || '|' ||
                (SELECT group_concat(idOperazione, ' ') FROM tabOperazioni) || '|' ||
                (SELECT group_concat(idConto, ' ') FROM (SELECT idConto FROM tabConti ORDER BY 1)) || ' ' ||
                (SELECT idContoLegato FROM tabConti WHERE idConto = 'K2')"));

            // A second run on the repaired database must report zero problems.
            Assert.Equal(0, new ToolCeckIntegrita().Ceck(Connessione));
        }

        [Fact]
        public void CeckNonCambiaNullaSeUnaScritturaFallisce()
        {
            string Connessione = CreaDatabase();
            // The trigger aborts any delete on tabCausali, so the check fails when it tries to
            // remove the orphan C2.
            Esegui(Connessione, "CREATE TRIGGER blocca BEFORE DELETE ON tabCausali BEGIN SELECT RAISE(ABORT, 'bloccato'); END;");
            string Movimenti = "SELECT group_concat(idMovimento||idUtente||idDettaglioSP) FROM tabMovimenti";
            string Prima = Leggi(Connessione, Movimenti);

            Assert.Throws<SQLiteException>(() => new ToolCeckIntegrita().Ceck(Connessione));

            // The movements and all four causali (C1, C2, C3 and 'N') must be unchanged, so all of
            // the check's writes are expected to roll back together when one of them fails.
            Assert.Equal(Prima, Leggi(Connessione, Movimenti));
            Assert.Equal("4", Leggi(Connessione, "SELECT count(*) FROM tabCausali"));
        }
    }
}
