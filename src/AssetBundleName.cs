/*
 * Asset bundle names kept as string constants; the model background name is a path under the panel
 * bundle's Panels name.
 */
using UnityEngine;

public class AssetBundleName
{
    // 图集包名
    public const string ATLAS_AB_NAME   = "Atlases";
    // 界面预设包名
    public const string PANEL_AB_NAME   = "Panels";
    // 模型背景包
    public const string MODEL_BACKGROUND = "Panels/ViewModelBG";
    // 材质包名
    public const string MATERIALS_NAME  = "Materials";
    // UI根目录包名
    public const string UI_ROOT         = "UIRoot";
    // 图集包名
    public const string SPRITEATLAS_AB_NAME     = "SpriteAtlas";

}
