/*
 * Checks the chip display and a few other table parts through xUnit. Each test opens a Table in a
 * using block, so it is disposed at the end. It then calls the chip helper, reached through C or
 * another static instance, and reads the scene back by path with GameObject.Find. At, Pot and
 * Values turn a path or pot index into a world position, the chips under that pot in child order,
 * or their values sorted and joined, so assertions compare plain strings and vectors.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ChipTests
{
    /// <summary>
    /// Read on every use, so each test sees whatever instance bdx_CMhelper.solf holds at that
    /// moment.
    /// </summary>
    static bdx_CMhelper C { get { return bdx_CMhelper.solf; } }

    /// <summary>
    /// GameObject.Find returns null for a path that matches nothing, so a wrong path fails here
    /// with a NullReferenceException rather than an assertion.
    /// </summary>
    static Vector3 At(string path) { return GameObject.Find(path).transform.position; }

    static List<bdx_Couma> Pot(int i)
    {
        Transform pot = GameObject.Find("Chips/board/pot" + i).transform;
        List<bdx_Couma> chips = new List<bdx_Couma>();
        for (int j = 0; j < pot.childCount; j++) { chips.Add(pot.GetChild(j).GetComponent<bdx_Couma>()); }
        return chips;
    }

    /// <summary>
    /// Sorting makes the string independent of child order: two chips of 200 give "200,200" and an
    /// empty pot gives "".
    /// </summary>
    static string Values(int i)
    {
        List<long> v = new List<long>();
        foreach (bdx_Couma cm in Pot(i)) { v.Add(bdx_UIbuttHelper.solf.cmval(cm.Cmbhao)); }
        v.Sort();
        return string.Join(",", v);
    }

    // 本家坐庄开局 (状态 2) 的牌
    static byte[] tiles = { 9, 1, 5, 2, 8, 3, 7, 4, 6, 5, 1, 9, 2, 3 };

    [Fact]
    public void PotsShowBetsAndClear()
    {
        using (Table t = new Table())
        {
            Assert.False(Table.Active("Chips/board"));
            C.showpot();
            Assert.True(Table.Active("Chips/board"));
            C.showcm(1, 500, 100, true);
            Assert.Equal(At("Chips/seat1"), Pot(0)[0].transform.position);
            t.Run(1.5f);
            Assert.Equal("200,200", Values(0));
            Assert.NotEqual(At("Chips/seat1"), Pot(0)[1].transform.position);
            Assert.Equal("xiazu", Table.Get<AudioSource>("Sound/deskSound").lastPlayed.name);
            C.showcm(1, 500, 100, true);
            t.Run(1.5f);
            // Repeating the same call adds no chips, as the unchanged string shows.
            Assert.Equal("200,200", Values(0));
            C.playcm(2, 3);
            Assert.Equal(At("Chips/me"), Pot(1)[0].transform.position);
            Assert.Equal("50", Values(1));
            C.init();
            Assert.Empty(Pot(0));
            C.Hide();
            Assert.False(Table.Active("Chips/board"));
        }
    }

    [Theory]
    [InlineData(true, 0, 180, "Chips/me")]
    [InlineData(true, 2, 0, "Chips/banker")]
    [InlineData(false, 0, 180, "Chips/me")]
    public void PayoutGoesToWinnerSideOnlyDuringAHand(bool hand, byte zhuang, float turn, string to)
    {
        using (Table t = new Table())
        {
            if (hand) { t.Deal(0, tiles, 7f); }
            C.showpot();
            C.Zhuangindex = zhuang;
            Assert.Equal(turn, GameObject.Find("Chips/board").transform.rotation.eulerAngles.y);
            C.showcm(1, 350, 0, false);
            C.Suanfen(1, 1);
            t.Run(2.5f);
            // 350 splits largest-first into 200, 100 and 50, hence three chips. During a hand each
            // must sit at the target's position, and otherwise none may.
            Assert.Equal(3, Pot(0).Count);
            foreach (bdx_Couma cm in Pot(0)) { Assert.Equal(hand, At(to) == cm.transform.position); }
        }
    }

    /// <summary>
    /// Worked cases of a largest-first split: 370 is 200+100+50+20; 19 shows one 10 and leaves 9
    /// unshown; 9 shows nothing; 450000 is 200000+200000+50000.
    /// </summary>
    [Theory]
    [InlineData(370, "20,50,100,200")]
    [InlineData(19, "10")]
    [InlineData(9, "")]
    [InlineData(450000, "50000,200000,200000")]
    public void GreedySplit(long coin, string chips)
    {
        using (Table t = new Table())
        {
            C.showcm(3, coin, 0, false);
            Assert.Equal(chips, Values(2));
        }
    }

    [Fact]
    public void ShownAmountCountsSmallRestsPerPotUntilInit()
    {
        using (Table t = new Table())
        {
            C.showcm(1, 505, 100, false);
            C.showcm(1, 520, 100, false);
            Assert.Equal("10,200,200", Values(0));
            C.showcm(2, 120, 100, false);
            Assert.Equal("20", Values(1));
            C.init();
            C.showcm(1, 500, 100, false);
            Assert.Equal("200,200", Values(0));
        }
    }

    [Fact]
    public void PotKeepsTheLatest81Chips()
    {
        using (Table t = new Table())
        {
            C.showcm(1, 18000000, 0, false);
            List<bdx_Couma> pot = Pot(0);
            Assert.Equal(81, pot.Count);
            // The front chip's Cen moves from 9 to 10 once playcm adds another chip.
            Assert.Equal(9, pot[0].Cen);
            C.playcm(1, 1);
            Assert.Equal(10, Pot(0)[0].Cen);
        }
    }

    [Fact]
    public void BackColourReachesEverySettlementTile()
    {
        using (Table t = new Table())
        {
            UISuanfen.Self.SetBackColor(2);
            Mesh mesh = Table.Get<bdx_ChangeCol>("Colors").AllMesh[2];
            foreach (string area in new string[] { "HandPai", "CpgPai", "Buhuapai" })
            {
                Transform tiles = GameObject.Find("UI/Suanfen/" + area).transform;
                // Assert.Same checks that every tile holds the very mesh object at index 2, not an
                // equal copy.
                for (int i = 0; i < tiles.childCount; i++) { Assert.Same(mesh, tiles.GetChild(i).GetComponent<Majiang>().BackMesh); }
            }
        }
    }

    /// <summary>
    /// Probe is appended last to the camera object's components, so its OnPreRender runs after any
    /// earlier script there and records what they set for that frame.
    /// </summary>
    class Probe : MonoBehaviour
    {
        public CameraClearFlags flags;
        public Shader shader;

        void OnPreRender()
        {
            Camera c = GetComponent<Camera>();
            flags = c.clearFlags;
            shader = c.replacementShader;
        }
    }

    [Fact]
    public void ShadowCameraRendersWithShaderThenClearsNothing()
    {
        using (Table t = new Table())
        {
            Camera cam = Table.Get<Camera>("Shadow");
            Probe probe = cam.gameObject.AddComponent<Probe>();
            for (int frame = 0; frame < 2; frame++)
            {
                // Reset before each frame so a value left from the last frame cannot pass the
                // check. The second pass shows the switch repeats every frame.
                probe.flags = CameraClearFlags.Skybox;
                t.Run(0.03f);
                Assert.Equal(CameraClearFlags.Color, probe.flags);
                Assert.Equal("shadow", probe.shader.name);
                Assert.Equal(CameraClearFlags.Nothing, cam.clearFlags);
            }
        }
    }

    [Fact]
    public void FarTilesAreOutermostFlowerAndHandTile()
    {
        using (Table t = new Table())
        {
            t.Deal(0, tiles, 7f);
            Assert.Null(GameRun.Self.GetFarLeftPai(2));
            t.Send(4, 21, (byte)2, (byte)11, (byte)41, (byte)0);
            t.Send(4, 21, (byte)2, (byte)11, (byte)42, (byte)0);
            // The second message carries 42, and that tile is the one returned as farthest left.
            Assert.Equal(42, GameRun.Self.GetFarLeftPai(2).PaiVal);
            Assert.Equal("hand0_0", GameRun.Self.GetFarRightPai(0).name);
            Assert.Equal("hand1_13", GameRun.Self.GetFarRightPai(1).name);
        }
    }
}
