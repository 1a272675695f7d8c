-- The school's database, as far as the module and the host pieces it calls use it (MariaDB).
CREATE TABLE IF NOT EXISTS IdentAluno (
  Pk_IdentAluno INT AUTO_INCREMENT PRIMARY KEY,
  NumeroProcesso INT NOT NULL,
  Nome VARCHAR(200) NOT NULL,
  NFiscal VARCHAR(20),
  Nascimento DATETIME NOT NULL,
  Sexo VARCHAR(1),
  Morada VARCHAR(200),
  DocumentoIdentificacao VARCHAR(40),
  PaisEmissorDocumento VARCHAR(3),
  Fk_PaisEmissorDocumento INT NOT NULL DEFAULT 0,
  CreatedBy VARCHAR(100), CreatedOn DATETIME, UpdatedBy VARCHAR(100), UpdatedOn DATETIME
);
CREATE TABLE IF NOT EXISTS PaisEmissorDocumento (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  Codigo VARCHAR(3) NOT NULL,
  Nome VARCHAR(100) NOT NULL
);
CREATE TABLE IF NOT EXISTS Matricula (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  Fk_Aluno INT NOT NULL,
  AnoLectivo INT NOT NULL,
  Ano VARCHAR(10),
  Turma VARCHAR(10),
  Situacao VARCHAR(5),
  DataSituacao DATETIME
);
CREATE TABLE IF NOT EXISTS Habilitacao (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  Fk_Aluno INT NOT NULL,
  Nivel VARCHAR(100),
  AnoConclusao INT NOT NULL DEFAULT 0,
  Classificacao VARCHAR(20),
  CreatedBy VARCHAR(100), CreatedOn DATETIME
);
CREATE TABLE IF NOT EXISTS Percurso (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  Fk_Aluno INT NOT NULL,
  AnoLectivo INT NOT NULL,
  Ano VARCHAR(10),
  Escola VARCHAR(200),
  Situacao VARCHAR(20),
  CreatedBy VARCHAR(100), CreatedOn DATETIME
);
CREATE TABLE IF NOT EXISTS TransferenciaAluno (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  Fk_Aluno INT NOT NULL,
  CodEscola VARCHAR(20),
  Escola VARCHAR(200),
  DataTransferencia DATETIME NOT NULL,
  AnoLectivo INT NOT NULL,
  Observacoes VARCHAR(500),
  Motivo VARCHAR(500)
);
CREATE TABLE IF NOT EXISTS SendedStudent (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  IdAluno INT NOT NULL,
  Processo VARCHAR(20),
  Nome VARCHAR(200),
  NIF VARCHAR(20),
  CodEscola VARCHAR(20),
  Escola VARCHAR(200),
  URL VARCHAR(500),
  DataTransferencia DATETIME NOT NULL,
  Matricula TEXT, Habilitacoes TEXT, Percurso TEXT, Error TEXT,
  CreatedBy VARCHAR(100), CreatedOn DATETIME, UpdatedBy VARCHAR(100), UpdatedOn DATETIME, DeletedBy VARCHAR(100), DeletedOn DATETIME
);
CREATE TABLE IF NOT EXISTS ReceivedStudent (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  CodEscolaOrigem VARCHAR(20),
  NomeEscolaOrigem VARCHAR(200),
  DataTransferencia DATETIME NOT NULL,
  Processo INT NOT NULL,
  Nome VARCHAR(200),
  NIF VARCHAR(20),
  Identificacao TEXT, Matricula TEXT, Habilitacoes TEXT, Percurso TEXT,
  Aceite BOOL NOT NULL DEFAULT 0,
  Rejeitado BOOL NOT NULL DEFAULT 0,
  CreatedBy VARCHAR(100), CreatedOn DATETIME, UpdatedBy VARCHAR(100), UpdatedOn DATETIME, DeletedBy VARCHAR(100), DeletedOn DATETIME
);
