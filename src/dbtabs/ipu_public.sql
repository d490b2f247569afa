CREATE TABLE IF NOT EXISTS iteminfo (
  id INTEGER PRIMARY KEY AUTO_INCREMENT,
  chinesename TEXT,
  defaultnum INT,
  englishname TEXT,
  isshow INT,
  itemname TEXT,
  itemtype INT,
  level INT,
  parentitemtype INT,
  simplename_cn TEXT,
  simplename_en TEXT,
  sortnum INT,
  striptype TEXT
);

CREATE TABLE IF NOT EXISTS patientinfo (
  id INTEGER PRIMARY KEY AUTO_INCREMENT,
  age TINYINT UNSIGNED,
  barcode TEXT,
  bednum SMALLINT,
  blood TEXT,
  category TEXT,
  clinicalnum SMALLINT,
  modifydate DATETIME,
  name TEXT,
  remark TEXT,
  sex TINYINT UNSIGNED,
  source TEXT
);
