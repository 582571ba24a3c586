/*
 * Widens the gaps between the characters of a UI Text by shifting mesh vertices to the right while
 * the mesh is built. Each character moves by _textSpacing times its index within its line, so the
 * gaps grow evenly and the first character stays put. Line spans come from splitting the Text's
 * string on newlines.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 文字间隔插件
/// 给Text添加即可生效
/// </summary>
[AddComponentMenu("UI/Effects/TextSpacing")]
public class TextSpacing : BaseMeshEffect
{
    #region 参数

    /// <summary>
    /// 间隔
    /// </summary>
    public float _textSpacing = 1;

    #endregion

    #region 方法

    /// <summary>
    /// 修改网格
    /// </summary>
    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive() || vh.currentVertCount == 0)
        {
            return;
        }

        //获取Text组件
        var text = GetComponent<Text>();
        if (text == null)
        {
            Debug.LogError("Missing Text component");
            return;
        }


        //添加列表 到时候读取List中的顶点修改数据
        List<UIVertex> verts = new List<UIVertex>();
        // The stream lists every character quad as two triangles of three vertices, six per
        // character, which is why the loops work in groups of six.
        vh.GetUIVertexStream(verts);
        int number = vh.currentIndexCount;

        //获取Text 的文本内容
        var allText = text.text;
        string[] lineText = allText.Split('\n');
        //数据处理 统计开始和结束
        Line[] lines = new Line[lineText.Length];


        //纵向行
        for (int i = 0; i < lines.Length; i++)
        {
            //第一行开始
            if (i == 0)
            {
                lines[i] = new Line(0, lineText[i].Length + 1);
            }
            //中间行
            else if (i > 0 && i < lines.Length - 1)
            {
                lines[i] = new Line(lines[i - 1].EndVertexIndex + 1, lineText[i].Length + 1);
            }
            //最后一行
            else
            {
                lines[i] = new Line(lines[i - 1].EndVertexIndex + 1, lineText[i].Length);
            }
        }

        UIVertex vertextTemp;
        //纵向行
        for (int j = 0; j < lines.Length; j++)
        {
            //横向行
            for (int i = lines[j].StartVertexIndex + 6; i <= lines[j].EndVertexIndex; i++)
            {
                if (i >= 0 && i < verts.Count)
                {
                    vertextTemp = verts[i];
                    // Integer division gives the character's index in its line: with spacing 1,
                    // vertex start+13 belongs to character 2 and moves 2 units right, and the loop
                    // starting at +6 skips character 0.
                    vertextTemp.position += new Vector3(_textSpacing * ((i - lines[j].StartVertexIndex) / 6), 0, 0);
                    verts[i] = vertextTemp;

                    // Stream positions 0, 1, 2 and 4 map back to quad corners 0, 1, 2 and 3, while
                    // positions 3 and 5 repeat corners 2 and 0 and are not written; for i = 10 the
                    // target is 1*4 + 4 - 1 = 7.
                    if (i % 6 <= 2)
                    {
                        vh.SetUIVertex(vertextTemp, i / 6 * 4 + i % 6);
                    }
                    if (i % 6 == 4)
                    {
                        vh.SetUIVertex(vertextTemp, i / 6 * 4 + i % 6 - 1);
                    }
                }
            }
        }
    }

    #endregion
}
