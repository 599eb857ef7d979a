-- The database the DAOs read and write, in its plainest working form; db.sh loads it fresh.
DROP DATABASE IF EXISTS superdelivery_local;
CREATE DATABASE superdelivery_local CHARACTER SET latin1;
USE superdelivery_local;

CREATE TABLE Organizacao (
    Codigo INT AUTO_INCREMENT PRIMARY KEY,
    Email VARCHAR(255),
    Nome VARCHAR(255),
    Logo VARCHAR(255),
    Telefone VARCHAR(20),
    Telefone2 VARCHAR(20),
    CEP VARCHAR(10),
    Logradouro VARCHAR(255),
    Numero VARCHAR(20),
    Municipio VARCHAR(100),
    UF CHAR(2),
    Plano VARCHAR(50),
    CriadaEm DATETIME NOT NULL
);

CREATE TABLE ChaveOrganizacao (
    CodigoOrganizacao INT,
    ChaveApp VARCHAR(64)
);

CREATE TABLE TaxaBairro (
    Codigo INT AUTO_INCREMENT PRIMARY KEY,
    Bairro VARCHAR(100)
);

CREATE TABLE Cliente (
    Codigo INT AUTO_INCREMENT PRIMARY KEY,
    CodigoOrganizacao INT,
    CodigoTaxaBairro INT,
    Nome VARCHAR(255),
    Telefone VARCHAR(20),
    Telefone2 VARCHAR(20),
    CPF VARCHAR(14),
    Municipio VARCHAR(100),
    UF CHAR(2)
);

CREATE TABLE Pedido (
    Codigo INT AUTO_INCREMENT PRIMARY KEY,
    CodigoOrganizacao INT,
    CodigoCliente INT,
    NroPedidoDia INT,
    DataPedido DATETIME,
    DataLanc DATE,
    Situacao VARCHAR(50),
    ValorTotal DECIMAL(10,2)
);

CREATE TABLE NotaFiscalIBPT (
    Codigo VARCHAR(10) PRIMARY KEY,
    NacionalFederal DECIMAL(5,2),
    ImportadoFederal DECIMAL(5,2),
    Estadual DECIMAL(5,2)
);

CREATE TABLE SatCodigoVinculacao (
    CodigoOrganizacao INT,
    CodigoVinculacao TEXT
);

CREATE TABLE SatComputador (
    NumeroCaixa SMALLINT UNSIGNED,
    Guid BINARY(16),
    CodigoOrganizacao INT
);

CREATE TABLE SatCupomXml (
    Codigo INT AUTO_INCREMENT PRIMARY KEY,
    XML MEDIUMBLOB,
    NumeroSerieSAT INT,
    CodigoPedido INT,
    CodigoOrganizacao INT,
    NumeroCupom INT,
    NomeCliente VARCHAR(255),
    DataEmissao DATETIME,
    ChaveCFe VARCHAR(50),
    CPF VARCHAR(14),
    ValorTotal DOUBLE,
    TipoAmbiente INT,
    Situacao INT,
    XMLCancelamento MEDIUMBLOB,
    DataCancelamento DATETIME
);

CREATE TABLE TipoLancamento (
    Codigo INT AUTO_INCREMENT PRIMARY KEY,
    Nome VARCHAR(100),
    Tipo INT
);

CREATE TABLE Lancamento (
    Codigo INT AUTO_INCREMENT PRIMARY KEY,
    CodigoOrganizacao INT,
    CodigoTipoLancamento INT,
    Data DATE,
    Valor DECIMAL(10,2)
);
