using System; using System.Collections.Generic;
namespace UDB {
  public class UDBHelper {
    public void Init(string c, string d){}
  }
  public class UDBSqliteHelper {
    public void Init(string c, string d){}
  }
}
