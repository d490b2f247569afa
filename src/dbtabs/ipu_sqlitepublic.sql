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

CREATE TABLE IF NOT EXISTS referenceinfo (
  id INTEGER PRIMARY KEY AUTO_INCREMENT,
  animaltypeid INT,
  iteminfoid INT,
  referencerange TEXT
);

CREATE TABLE IF NOT EXISTS animaltypeinfo (
  id INTEGER PRIMARY KEY AUTO_INCREMENT,
  animaltype TEXT,
  animaltype_cn TEXT,
  animaltype_en TEXT,
  animaltype_ru TEXT
);
