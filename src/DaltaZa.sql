-- Schema of the program's database: the tables and columns that ToolCeckIntegrita reads.
-- Ids are text; 'N' stands for "none".
CREATE TABLE tabGruppi (IdGruppo TEXT PRIMARY KEY);
CREATE TABLE tabCausali (idCausale TEXT PRIMARY KEY, idGruppo TEXT, idTipoMovimento TEXT, Causale TEXT, idStato TEXT, Variato TEXT);
CREATE TABLE tabDettagli (idDettaglio TEXT PRIMARY KEY, idCausale TEXT, idClassificazione TEXT, idFiscale TEXT, Dettaglio TEXT, idStato TEXT, Variato TEXT);
CREATE TABLE tabBeneficiari (IdBeneficiario TEXT PRIMARY KEY);
CREATE TABLE tabLuoghi (IdLuogo TEXT PRIMARY KEY);
CREATE TABLE tabUtenti (IdUtente TEXT PRIMARY KEY);
CREATE TABLE tabMetodi (idMetodo TEXT PRIMARY KEY, idConto TEXT, idUtente TEXT, idStato TEXT, Metodo TEXT, Note TEXT);
CREATE TABLE tabOperazioni (idOperazione TEXT PRIMARY KEY, idMetodo TEXT, idTipoMovimento TEXT, idStato TEXT, Operazione TEXT, Note TEXT, idCausale TEXT, idDettaglio TEXT);
CREATE TABLE tabConti (idConto TEXT PRIMARY KEY, idTipoConto TEXT, idStato TEXT, idValuta TEXT, Saldo REAL, Data TEXT, Conto TEXT, NoteConto TEXT, Tipologia TEXT, idContoLegato TEXT);
CREATE TABLE tabMovimenti (idMovimento TEXT PRIMARY KEY, idTipoMovimento TEXT, idStatoMovimento TEXT, idLegame TEXT, idConto TEXT, idConto2 TEXT, idOperazione TEXT,
    idUtente TEXT, idBeneficiario TEXT, idLuogo TEXT, idCausale TEXT, idDettaglio TEXT, idCausaleSP TEXT, idDettaglioSP TEXT);

-- The check resets broken links of transactions to 'N', so 'N' stands as a row where it does that.
INSERT INTO tabUtenti (IdUtente) VALUES ('N');
INSERT INTO tabBeneficiari (IdBeneficiario) VALUES ('N');
INSERT INTO tabLuoghi (IdLuogo) VALUES ('N');
INSERT INTO tabCausali (idCausale, idGruppo) VALUES ('N', 'N');
INSERT INTO tabDettagli (idDettaglio, idCausale) VALUES ('N', 'N');
