/// <summary>
/// One line of a Text's vertex stream for TextSpacing: 6 vertices per character, from
/// StartVertexIndex to EndVertexIndex inclusive.
/// </summary>
public class Line
{
    public int StartVertexIndex;
    public int EndVertexIndex;

    public Line(int startVertexIndex, int charCount)
    {
        StartVertexIndex = startVertexIndex;
        EndVertexIndex = startVertexIndex + charCount * 6 - 1;
    }
}
