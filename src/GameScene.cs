/*
 * Builds the table scene from empty GameObjects so every lookup the scripts make by name,
 * component or field succeeds. Load creates each root object through Make, which adds components
 * in the order given, then fills the public fields of those components with child transforms and
 * placeholder assets right away. Labels, Sprites and Tiles add named children with one UILabel,
 * UISprite or Majiang each, and Serialize writes private fields by reflection. The Prefabs root is
 * deactivated before any template is parented under it.
 */
using UnityEngine;
using System;
using System.Reflection;

/// <summary>
/// 牌桌场景: 建起各脚本查找的物体、子物体、组件和面板字段, 美术都是空白占位.
/// 预制体放在不激活的 Prefabs 下, 复制出来的才是激活的.
/// </summary>
public class GameScene
{
    public static void Load(string host, int port)
    {
        Transform prefabs = Make("Prefabs", null).transform;
        // Everything later placed under Prefabs (effect, rocket, boom and chip templates) stays
        // inactive because its parent is.
        prefabs.gameObject.SetActive(false);

        // MessageManage and GameMsg share the Net object; host and port go straight onto the
        // MessageManage component.
        MessageManage manage = Make("Net", null, typeof(MessageManage), typeof(GameMsg)).GetComponent<MessageManage>();
        manage.Host = host;
        manage.Port = port;

        // One GameRun object carries all five tile arrays, an Animation and GameRun, added in this
        // order.
        Make("GameRun", null, typeof(DeskPai), typeof(HandsPai), typeof(DachuPai), typeof(CpgPai),
            typeof(BuhuaPai), typeof(Animation), typeof(GameRun));

        Make("Sound", null, typeof(SoundHelper));
        // Three empty meshes, named mesh0 to mesh2, fill AllMesh.
        Make("Colors", null, typeof(bdx_ChangeCol)).GetComponent<bdx_ChangeCol>().AllMesh = new Mesh[] { Named(new Mesh(), "mesh0"), Named(new Mesh(), "mesh1"), Named(new Mesh(), "mesh2") };

        EffectHelper effect = Make("Effect", null, typeof(EffectHelper)).GetComponent<EffectHelper>();
        // GetNames lists members by value, and EffectNameIndex runs 0 to 5 without gaps, so
        // prfEffect[i] matches the member whose value is i.
        string[] effects = Enum.GetNames(typeof(EffectNameIndex));
        effect.prfEffect = new GameObject[effects.Length];
        for (int i = 0; i < effects.Length; i++) { effect.prfEffect[i] = Make("eff" + effects[i], prefabs); }
        effect.KeyPoint = new Transform[5];
        // 四个座位的位置, 再加桌子中间
        float[] keyX = new float[] { 0, 10, 0, -10, 0 };
        float[] keyZ = new float[] { -10, 0, 10, 0, 0 };
        // Example: key1 lands at (10, 0, 0) and key4, the middle, at the origin.
        for (int i = 0; i < 5; i++)
        {
            effect.KeyPoint[i] = Make("key" + i, effect.transform).transform;
            effect.KeyPoint[i].localPosition = new Vector3(keyX[i], 0, keyZ[i]);
        }

        Make("Camera", null, typeof(Camera), typeof(Animation), typeof(CameraAni));
        cameraYingzi shadow = Make("Shadow", null, typeof(Camera), typeof(cameraYingzi)).GetComponent<cameraYingzi>();
        // The shadow camera's currC is the Camera on its own object.
        shadow.currC = shadow.GetComponent<Camera>();
        shadow.shader = Named(new Shader(), "shadow");

        Transform ui = Make("UI", null).transform;
        Make("clock", ui, typeof(UILabel), typeof(UISysTime));
        Make("Tips", ui, typeof(UILabel), typeof(UIFrmTips));
        Transform main = Make("MainOper", ui, typeof(UIMainOper)).transform;
        Make("ready", main);
        Make("continue", main);
        Transform oper = Make("OperHelper", ui, typeof(UIOperHelper)).transform;
        Make("peng", oper);
        Make("gang", oper);
        Make("hu", oper);
        Make("guo", oper);
        Labels(Make("Daojishi", ui, typeof(UIDaojishi)).transform, "lbTime");
        Transform deskShow = Make("DeskShow", ui, typeof(DeskShowOper)).transform;
        // These names match what DeskShowOper looks up in Start.
        Sprites(deskShow, "zhuang0", "zhuang1", "zhuang2", "zhuang3", "oper0", "oper1", "oper2", "oper3");
        Labels(deskShow, "lbLeft");
        Labels(Make("Laizi", ui, typeof(UILaizi)).transform, "lbLaizi", "lbBeilv");
        Make("Jiabei", ui, typeof(UILabel), typeof(Animation), typeof(JiabeiAni)).GetComponent<Animation>().clip = "jiabei";
        Sprites(Make("Saizi", ui, typeof(Saizi)).transform, "dice0", "dice1");

        Transform info = Make("UserInfo", ui, typeof(UIUserInfo)).transform;
        // Each user i gets a clickable entry (collider, name label, back sprite) and a sibling
        // frame frm i with its labels and the five lvico sprites.
        for (int i = 0; i < 4; i++)
        {
            Transform user = Make("user" + i, info, typeof(Collider)).transform;
            Make("name", user, typeof(UILabel));
            Make("back", user, typeof(UISprite));
            Transform frm = Make("frm" + i, info).transform;
            Labels(frm, "lbid", "lbName", "lbCoin", "lbQuan");
            Sprites(frm, "headimg", "lvimg", "lvico0", "lvico1", "lvico2", "lvico3", "lvico4");
        }

        UISuanfen suanfen = Make("Suanfen", ui, typeof(UIPanel), typeof(UITweener), typeof(UISuanfen)).GetComponent<UISuanfen>();
        Transform frame = suanfen.transform;
        // Centertrans is the Suanfen object's own transform.
        suanfen.Centertrans = frame;
        suanfen.rokect = Make("rocket", prefabs);
        suanfen.boom = new GameObject[4];
        for (int i = 0; i < 4; i++) { suanfen.boom[i] = Make("boom" + i, prefabs); }
        // The 14, 16 and 8 tiles, named t0 upward, match the per-seat counts of HandsPai, CpgPai
        // and BuhuaPai.
        Tiles(Make("HandPai", frame).transform, 14);
        Tiles(Make("CpgPai", frame).transform, 16);
        Tiles(Make("Buhuapai", frame).transform, 8);
        Labels(frame, "fangjiandijin", "jiabei");
        Transform yanhua = Make("yanhua", frame).transform;
        for (int i = 0; i < 4; i++)
        {
            Transform user = Make("user" + i, frame).transform;
            Labels(user, "lbname", "huName", "lbdefen");
            for (int j = 0; j < 4; j++)
            {
                Transform item = Make("uiFen" + j, user, typeof(Animation)).transform;
                // Each score item plays the uiSuanfen clip from its own Animation.
                item.animation.clip = "uiSuanfen";
                Labels(item, "Label0", "Label1");
            }
            // Each seat's fireworks are play i, then tou0, holding dis0 and wei0.
            Transform tou = Make("tou0", Make("play" + i, yanhua).transform).transform;
            Make("dis0", tou);
            Make("wei0", tou);
        }

        UiOptButt butt = Make("OptButt", ui, typeof(UiOptButt)).GetComponent<UiOptButt>();
        butt.OptButt = new Transform[5];
        for (int i = 0; i < 5; i++)
        {
            butt.OptButt[i] = Make("butt" + i, butt.transform).transform;
            Labels(butt.OptButt[i], "Label");
        }
        // Four effect groups follow, each with four sliced sprites named pao0 to pao3.
        butt.PaoEff = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            butt.PaoEff[i] = Make("paoeff" + i, butt.transform).transform;
            for (int j = 0; j < 4; j++) { Make("pao" + j, butt.PaoEff[i], typeof(UISlicedSprite)); }
        }

        showUserFen fen = Make("UserFen", ui, typeof(showUserFen)).GetComponent<showUserFen>();
        GameObject[] fenItem = new GameObject[4];
        UILabel[] fenValue = new UILabel[4];
        for (int i = 0; i < 4; i++)
        {
            fenItem[i] = Make("fen" + i, fen.transform, typeof(UILabel));
            fenValue[i] = fenItem[i].GetComponent<UILabel>();
        }
        // fenItem and fenValue are private, so they go through Serialize; fenValue[i] is the
        // UILabel on fenItem[i].
        Serialize(fen, "fenItem", fenItem);
        Serialize(fen, "fenValue", fenValue);

        // 筹码板: caici[0] 整块板, caici[1..3] 三个注池; 各座位与自己、庄家的位置
        bdx_CMhelper chips = Make("Chips", null, typeof(bdx_UIbuttHelper), typeof(bdx_CMhelper)).GetComponent<bdx_CMhelper>();
        chips.caici = new Transform[4];
        chips.caici[0] = Make("board", chips.transform).transform;
        chips.playcmpos = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            // The three pots sit at x -3, 0 and 3 on the board; seat1 to seat3 at x -10, 0 and 10,
            // z 10.
            chips.caici[i + 1] = Make("pot" + i, chips.caici[0], typeof(bdx_Pot)).transform;
            chips.caici[i + 1].localPosition = new Vector3(3 * i - 3, 0, 0);
            chips.playcmpos[i] = Make("seat" + (i + 1), chips.transform).transform;
            chips.playcmpos[i].localPosition = new Vector3(10 * i - 10, 0, 10);
        }
        chips.mypos = Make("me", chips.transform).transform;
        chips.mypos.localPosition = new Vector3(0, 0, -10);
        chips.zhuangjiapos = Make("banker", chips.transform).transform;
        chips.zhuangjiapos.localPosition = new Vector3(0, 0, 20);
        // The chip template sits under the inactive Prefabs root.
        chips.PrefPai = Make("chip", prefabs, typeof(bdx_Couma));
    }

    /// <summary>
    /// 建一个物体, 挂在 parent 下, 按顺序加上组件
    /// </summary>
    static GameObject Make(string name, Transform parent, params Type[] types)
    {
        GameObject go = new GameObject(name);
        // A null parent leaves the object at the scene root.
        go.transform.parent = parent;
        foreach (Type type in types)
        {
            go.AddComponent(type);
        }
        return go;
    }

    static void Labels(Transform parent, params string[] names)
    {
        foreach (string name in names) { Make(name, parent, typeof(UILabel)); }
    }

    static void Sprites(Transform parent, params string[] names)
    {
        foreach (string name in names) { Make(name, parent, typeof(UISprite)); }
    }

    static void Tiles(Transform parent, int count)
    {
        for (int i = 0; i < count; i++) { Make("t" + i, parent, typeof(Majiang)); }
    }

    /// <summary>
    /// Returns the same asset, so it can be named inline inside an expression.
    /// </summary>
    static T Named<T>(T asset, string name) where T : UnityEngine.Object
    {
        asset.name = name;
        return asset;
    }

    /// <summary>
    /// [SerializeField] 私有字段, 像引擎的序列化那样赋值
    /// </summary>
    static void Serialize(Component component, string field, object value)
    {
        // GetField with these flags finds only instance fields declared on the component's own
        // type; a wrong name gives null and SetValue then throws.
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
    }
}
