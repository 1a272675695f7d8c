-- School B's students (school year 2026/27); none of them is in db/seed.sql.
INSERT INTO PaisEmissorDocumento (Codigo, Nome) VALUES ('PT', 'Portugal'), ('ES', 'Espanha');
INSERT INTO IdentAluno (NumeroProcesso, Nome, NFiscal, Nascimento, Sexo, Morada, DocumentoIdentificacao, PaisEmissorDocumento) VALUES
 (2301, 'Beatriz Lopes Carvalho', '246000015', '2012-02-08', 'F', 'Rua da Escola, 5', '31444555', 'PT'),
 (2302, 'Rui Manuel Teixeira', '246000026', '2011-09-19', 'M', 'Travessa do Moinho, 2', '31555666', 'PT');
INSERT INTO Matricula (Fk_Aluno, AnoLectivo, Ano, Turma, Situacao)
 SELECT Pk_IdentAluno, 2026, '9', 'B', 'M' FROM IdentAluno;
INSERT INTO Percurso (Fk_Aluno, AnoLectivo, Ano, Escola, Situacao)
 SELECT Pk_IdentAluno, 2025, '8', 'Escola Secundária do Outeiro', 'Transitou' FROM IdentAluno;
