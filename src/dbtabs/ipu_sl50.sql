CREATE TABLE IF NOT EXISTS bvdetectioninfo (
  id INTEGER PRIMARY KEY AUTO_INCREMENT,
  gadp TEXT,
  gus TEXT,
  h2o2 TEXT,
  la TEXT,
  le TEXT,
  nag TEXT,
  ox TEXT,
  ph TEXT,
  pip TEXT,
  positiveitem TEXT,
  sna TEXT
);

CREATE TABLE IF NOT EXISTS sampleinfo (
  id INTEGER PRIMARY KEY AUTO_INCREMENT,
  age DOUBLE,
  ageunittype INT,
  auditdoctor TEXT,
  auditstate INT,
  barcode TEXT,
  bvdetectioninfoid INT,
  category TEXT,
  clinicaldiagnosis TEXT,
  department TEXT,
  detectdoctor TEXT,
  detecttime TEXT,
  gender INT,
  name TEXT,
  sampleid TEXT
);
