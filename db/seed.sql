-- A few students for a new school database (school year 2026/27).
INSERT INTO PaisEmissorDocumento (Codigo, Nome) VALUES ('PT', 'Portugal'), ('ES', 'Espanha');
INSERT INTO IdentAluno (NumeroProcesso, Nome, NFiscal, Nascimento, Sexo, Morada, DocumentoIdentificacao, PaisEmissorDocumento) VALUES
 (1501, 'Ana Sofia Gonçalves', '245000011', '2014-03-12', 'F', 'Rua do Sol, 3', '30111222', 'PT'),
 (1502, 'João Pedro Araújo', '245000022', '2013-11-02', 'M', 'Largo da Feira, 8', '30222333', 'PT'),
 (1503, 'Inês Marques Simões', '245000033', '2014-07-25', 'F', 'Avenida Central, 41', '30333444', 'PT'),
 (1504, 'Tiago Fernández Ruiz', '245000044', '2013-05-30', 'M', 'Rua Nova, 17', 'X1234567', 'ES');
INSERT INTO Matricula (Fk_Aluno, AnoLectivo, Ano, Turma, Situacao)
 SELECT Pk_IdentAluno, 2026, '7', 'A', 'M' FROM IdentAluno;
INSERT INTO Habilitacao (Fk_Aluno, Nivel, AnoConclusao, Classificacao)
 SELECT Pk_IdentAluno, '1.º ciclo', 2024, 'Aprovado' FROM IdentAluno;
INSERT INTO Percurso (Fk_Aluno, AnoLectivo, Ano, Escola, Situacao)
 SELECT Pk_IdentAluno, 2025, '6', 'Escola Básica da Ribeira', 'Transitou' FROM IdentAluno;
