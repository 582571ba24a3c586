using System.Collections.Generic;

/// <summary>
/// Keeps the view cones that are drawn; adding one already drawn changes nothing.
/// </summary>
public class DrawHelper
{
    static DrawHelper _it;

    public static DrawHelper It
    {
        get
        {
            if (_it == null)
            {
                _it = new DrawHelper();
            }
            return _it;
        }
    }

    List<Sector> _sectors = new List<Sector>();

    public void AddSector(Sector sector)
    {
        if (sector != null && !_sectors.Contains(sector))
        {
            _sectors.Add(sector);
        }
    }

    public void RemoveSector(Sector sector)
    {
        _sectors.Remove(sector);
    }
}
