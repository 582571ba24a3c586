/*
 * Record for one mixDataCfg row: its Name plus the float WirelessR.
 */
namespace CoreSystem
{
  public class MixDataCfgData: InvariantData
  {

    private float wirelessR;            //陷阱范围  碎片化

    public MixDataCfgData() : base() { }

    public float WirelessR { get => wirelessR; set => wirelessR = value; }
  }
}
