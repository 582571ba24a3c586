/*
 * Supplies the Name that every loader copies from the row and also uses as its dictionary key.
 */
namespace CoreSystem
{
  /// <summary>
  /// 所有不可变数据的基类
  /// </summary>
  public class InvariantData
  {
    private string name;    //名字

    public InvariantData() { }

    public string Name { get => name; set => name = value; }
  }
}
