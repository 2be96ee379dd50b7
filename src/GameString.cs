/// <summary>
/// 界面用的中文文字
/// </summary>
public class GameString
{
    /// <summary>
    /// A single shared instance, null until Init runs; the texts are instance fields, so they are
    /// read through it.
    /// </summary>
    public static GameString cnString = null;

    /// <summary>
    /// Repeat calls keep the existing instance.
    /// </summary>
    public static void Init()
    {
        if (cnString == null)
        {
            cnString = new GameString();
        }
    }

    public string BuXia = "不下";
    public string Pao = "炮";
    public string Sf_xiapao = "下炮";
    public string Sf_pinghu = "平胡";
    public string Sf_agang = "暗杠";
    public string Sf_mgang = "明杠";
    public string Sf_heji = "合计";
    public string Sf_fan = "番";
    public string Sf_ge = "个";
    public string Sf_meixia = "没下";
    public string Sf_djjb = "底金加倍";
    public string Sf_fdjin = "房间底金";
    public string Sf_zimo = "自摸";
    public string Sf_fangpao = "放炮";
    public string Hu_FengYiSe = "风一色";
    public string Hu_JiangYiSe = "将一色";
    public string Hu_QingYiSe = "清一色";
    public string Hu_PengPengHu = "碰碰胡";
    public string Hu_QuanQiuRen = "全求人";
    public string Hu_HaiDiLao = "海底捞";
    public string Hu_GangKai = "杠开";
    public string Hu_PiHu = "屁胡";
    public string Hu_QiangGang = "抢杠";

    //UIFrmTips 的提示
    public string Tip1 = "正在等待其他玩家入座";
    public string Tip2 = "请点击准备";
    public string Tip3 = "等待其他玩家准备";
    public string Tip4 = "密码桌, 请点击准备";
}
