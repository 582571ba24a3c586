namespace PRIRORIO.Battle
{
	public static class LayersExtensions
	{
		/// <summary>
		/// The layer index of a one-bit mask, e.g. Team1 (1 &lt;&lt; 10) gives 10.
		/// </summary>
		public static int ToInt(this Layers layers)
		{
			int mask = (int)layers;
			int index = 0;
			while (mask > 1)
			{
				mask >>= 1;
				index++;
			}
			return index;
		}

		/// <summary>
		/// True when the mask shares a bit with the layers.
		/// </summary>
		public static bool Contains(this Layers layers, int mask)
		{
			return ((int)layers & mask) != 0;
		}

		/// <summary>
		/// True when the two share a flag; None matches nothing.
		/// </summary>
		public static bool Contains(this Alliance alliance, Alliance other)
		{
			return (alliance & other) != 0;
		}
	}
}
