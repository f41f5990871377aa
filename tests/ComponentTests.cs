/*
 * Exercises game components in the simulated engine. Each test builds objects the way a loaded
 * scene would, through Make: the object is made inactive, its components are added,
 * Placeholders.FillTree fills its references, and then it is activated. It then advances simulated
 * time with Step (one 1/60 s frame) or Game.Run, and checks the resulting transforms, colours,
 * pools and callbacks. Most tests begin with Engine.Reset, Game.Start or a resetting Make<T>,
 * while singletons such as EventSystem.S, EffectControl.S and GameCamMgr.S carry state within a
 * test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Qarth;
using Spine.Unity;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace SydaTia.Tests;

public class ComponentTests
{
    /// <summary>
    /// Hide, Show2 and Hide2 follow on as 900002, 900003 and 900004, so the four members are
    /// distinct event keys for EventSystem.S.Send.
    /// </summary>
    enum Dot { Show = 900001, Hide, Show2, Hide2 }

    // As a scene holds it: components added while inactive, serialized references filled, then activated.
    static GameObject Make(string name, Transform parent, params Type[] types)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.SetParent(parent);
        foreach (var t in types) go.AddComponent(t);
        Placeholders.FillTree(go);
        go.SetActive(true);
        return go;
    }
    /// <summary>
    /// The optional extra type is placed ahead of T in the array, so it is already on the object
    /// when T is added; a null extra is filtered out by the Where. The object is named after T, and
    /// reset=false keeps objects built earlier in the same test.
    /// </summary>
    internal static T Make<T>(bool reset = true, Type other = null) where T : Component
    {
        if (reset) Engine.Reset();
        return Make(typeof(T).Name, null, new[] { other, typeof(T) }.Where(t => t != null).ToArray()).GetComponent<T>();
    }
    static void Step() { Engine.Step(1 / 60f); }
    internal static void Near(float want, float got, float tol = 0.05f) { Assert.InRange(got, want - tol, want + tol); }
    internal static void Near(Vector3 want, Vector3 got, float tol = 0.05f) { Assert.True(Vector3.Distance(want, got) <= tol, want + " != " + got); }
    /// <summary>
    /// Wraps the difference into [-180, 180) before the half-degree check, so equivalent angles
    /// pass: want 0, got 359.8 gives (359.8 % 360 + 540) % 360 - 180 = -0.2, and want -90, got 270
    /// gives 0.
    /// </summary>
    internal static void Angle(float want, float got) { Assert.InRange(((got - want) % 360 + 540) % 360 - 180, -0.5f, 0.5f); }

    [Fact]
    public void RedPointsShowByCheckerThenByEvents()
    {
        var rp = Make<RedPoint>();
        var dot = Game.Field<Image>(rp, "m_RedPoint").gameObject;
        rp.StartChecker(Dot.Show, Dot.Hide, () => true); Assert.True(dot.activeSelf);
        EventSystem.S.Send(Dot.Hide); Assert.False(dot.activeSelf);
        EventSystem.S.Send(Dot.Show); Assert.True(dot.activeSelf);
        // A second checker with new ids and a false condition hides the dot, and the old Show id
        // no longer turns it on.
        rp.StartChecker(Dot.Show2, Dot.Hide2, () => false); Assert.False(dot.activeSelf);
        EventSystem.S.Send(Dot.Show); Assert.False(dot.activeSelf);

        var srp = Make("srp", null, typeof(SimpleRedPoint)).GetComponent<SimpleRedPoint>();
        var count = Game.Field<Text>(srp, "m_TxtCount");
        // A count above zero shows both the dot and the count text, and a count of zero hides
        // both.
        srp.SetState(3);
        Assert.True(Game.Field<Image>(srp, "m_RedPoint").gameObject.activeSelf && count.gameObject.activeSelf && count.text == "3");
        srp.SetState(0);
        Assert.False(Game.Field<Image>(srp, "m_RedPoint").gameObject.activeSelf || count.gameObject.activeSelf);
    }

    [Fact]
    public void SpriteControlFindsSpritesByNameAndCachesThem()
    {
        // Assert.Same requires the same instance, so a second lookup of "Player_Cube_3" must
        // return the cached sprite rather than a new one.
        var sc = TSingleton<SpriteControl>.S; sc.Init(); Assert.Same(sc.GetPlayerSprite(3), sc.GetSprite("x", "Player_Cube_3"));
        Assert.Equal("MergeGift_Box_2 sc_annhui9 sc_annch9 zhanp_tb_shouy", string.Join(" ",
            new[] { sc.GetBoxSprite(2), sc.GetButtonSprite(false), sc.GetButtonSpriteYellow(true), sc.GetWheelRewardsImg(3) }.Select(x => x.name)));
    }

    [Fact]
    public void PooledEffectsEntitiesAndCubes()
    {
        Game.Start();
        var parent = new GameObject("parent").transform;
        EffectControl.S.PlaySingleEff("MagicDust", new Vector3(1, 2, 3), parent);
        var eff = parent.GetChild(0).gameObject; Assert.True(eff.GetComponent<ParticleSystem>().isPlaying);
        // The effect is still active at 0.9 s and inactive by 1.1 s, when it has also left the
        // parent; the next GetPlayEff reuses that same object.
        Game.Run(0.9f); Assert.True(eff.activeSelf);
        Game.Run(0.2f); Assert.False(eff.activeSelf); Assert.Equal(0, parent.childCount);
        var ps = EffectControl.S.GetPlayEff("MagicDust", parent);
        Assert.True(ps.gameObject == eff && ps.isPlaying && eff.activeSelf);
        var ui = EffectControl.S.PlayUIEffect(parent, "OpenBoxEff", Vector3.one, 2);
        // Layer 5 is Unity's built-in UI layer; the scale argument 2 multiplies the unit scale.
        Assert.True(ui.transform.parent == parent && ui.gameObject.layer == 5 && ui.transform.localScale == Vector3.one * 2);

        var cube = CubeControl.S.LoadGo(3, parent, new Vector3(1, 0, 0), new Vector3(0, 90, 0), Vector3.one * 2, 0);
        Assert.StartsWith("p_Player_3", cube.name);
        Assert.True(cube.transform.parent == parent && cube.layer == 0);
        // Recycle deactivates the cube and GetObjByName hands back that same instance, while an
        // unknown pool name gives null.
        EntityControl.S.Recycle(cube); Assert.False(cube.activeSelf);
        Assert.Same(cube, EntityControl.S.GetObjByName("p_Player_3"));
        Assert.Null(EntityControl.S.GetObjByName("NoSuchPool"));
    }

    [Fact]
    public void AutoRecycleAfterItsDelayUnlessDisabled()
    {
        Engine.Reset();
        const string fx = "AutoRecycledFx";
        var prefab = (GameObject)Resources.LoadOrPlaceholder(fx, typeof(GameObject));
        prefab.AddMissingComponent<AutoRecycleGameObject>();
        var pool = GameObjectPoolMgr.S;
        pool.AddPool(fx, prefab, 5);
        GameObject a = pool.Allocate(fx), b = pool.Allocate(fx), c = pool.Allocate(fx);
        // Only c has its delay cut to 0.3 s, so at 0.4 s c is gone while a, on the default delay,
        // is still active.
        c.GetComponent<AutoRecycleGameObject>().delayTime = 0.3f;
        Game.Run(0.4f); Assert.True(!c.activeSelf && a.activeSelf);
        var other = new GameObject("other").transform;
        // b is disabled and moved under another parent by hand, and after 1.1 s in total it stays
        // there, while a has been returned under the pool's transform.
        b.SetActive(false); b.transform.SetParent(other);
        Game.Run(0.7f); Assert.True(!a.activeSelf && a.transform.parent == pool.transform);
        Assert.Same(other, b.transform.parent);
    }

    [Fact]
    public void GameCamFollowsShakesAndZooms()
    {
        Game.Start();
        var mgr = GameCamMgr.S;
        var cam = mgr.gameplayCamera.transform;
        var target = new GameObject("target").transform; target.position = new Vector3(5, 0, 0);
        GameCamMgr.S.AddCamTarget(target); mgr.SetFollowState(true);
        // After 5 s of following, the camera sits at the target (5, 0, 0) plus (0, 10.5, -20).
        Game.Run(5); Near(new Vector3(5, 10.5f, -20), mgr.camPosition);

        float moved = 0;
        mgr.StartShakeCam(1, 5, 0.1f);
        // Keeps the largest offset over 30 frames because a shake passes back through zero, so a
        // single sample could miss it.
        for (int i = 0; i < 30; i++) { Step(); moved = Mathf.Max(moved, cam.localPosition.magnitude); }
        Assert.True(moved > 0.01f);
        mgr.StopShakeCam(0.1f);
        // After the stop with its 0.1 s fade and then 0.3 s more, the local offset is back to zero
        // within 1e-4.
        Game.Run(0.3f); Near(Vector3.zero, cam.localPosition, 1e-4f);
        mgr.ShakeExtraOnce(1, 5, 0.1f);
        Step(); Step(); Assert.True(cam.localPosition.magnitude > 0.01f);
        Game.Run(0.3f); Near(Vector3.zero, cam.localPosition, 1e-4f);

        mgr.SmoothCam(2, 0.3f);
        Game.Run(0.4f); Near(10, mgr.gameplayCamera.orthographicSize, 0.001f);
    }

    [Fact]
    public void ShadowMaterialsGetTheLightsValuesEachFrame()
    {
        Engine.Reset();
        var shadow = Shader.Find("Custom/PlayerShadow");
        var root = new GameObject("player"); root.SetActive(false);
        // Each body renderer is a child of the still-inactive root, so ShadowController finds it
        // once the root is filled and activated.
        Renderer Body(Type t, params Material[] m) { var r = (Renderer)new GameObject("body", t).GetComponent(t); r.transform.SetParent(root.transform); r.sharedMaterials = m; return r; }
        var body = Body(typeof(MeshRenderer), new Material(shadow), new Material(Shader.Find("Standard")));
        var skin = Body(typeof(SkinnedMeshRenderer), new Material(shadow));
        var sc = root.AddComponent<ShadowController>();
        Placeholders.FillTree(root); root.SetActive(true);
        var light = Game.Field<GameObject>(sc, "m_Light").transform; light.rotation = Quaternion.Euler(50, 30, 0);
        root.transform.position = new Vector3(1, 2, 3);
        Step();
        Assert.Equal((Vector4)new Vector3(1, 2, 3), body.materials[0].GetVector("_WorldPos"));
        Assert.Equal((Vector4)light.forward, body.materials[0].GetVector("_ShadowProjDir"));
        // The second material uses the Standard shader and is left untouched, so its _WorldPos
        // stays zero.
        Assert.Equal(Vector4.zero, body.materials[1].GetVector("_WorldPos"));
        root.transform.position = new Vector3(4, 0, 0);
        // This renderer is added after the controller has started; it only gets values once
        // OnStartLevel has been sent and a frame has run.
        var added = Body(typeof(MeshRenderer), new Material(shadow));
        EventSystem.S.Send(EventID.OnStartLevel);
        Step(); Assert.Equal((Vector4)new Vector3(4, 0, 0), skin.materials[0].GetVector("_WorldPos"));
        Assert.Equal((Vector4)new Vector3(4, 0, 0), added.materials[0].GetVector("_WorldPos"));
    }

    [Fact]
    public void LighteningFlickersThreeBurstsThenRests()
    {
        var ctrl = Make<LighteningCtrller>();
        var mat = ctrl.renderer.material; Assert.Equal((50, 0.4f), (ctrl.renderer.sortingOrder, mat.color.a));
        var lit = new List<float>();
        // 25 s of frames at 60 per second. Alpha takes only the values 0, 0.4 and 0.6, and it is 0
        // at the end.
        for (int i = 0; i < 25 * 60; i++)
        {
            Step();
            Assert.Contains(mat.color.a, new[] { 0f, 0.4f, 0.6f });
            if (mat.color.a > 0) lit.Add(Time.time);
        }
        Assert.Equal(0f, mat.color.a);
        // Exactly two gaps of more than 3.9 s between lit frames means three bursts separated by
        // two rests.
        Assert.Equal(2, lit.Zip(lit.Skip(1), (a, b) => b - a).Count(gap => gap > 3.9f));
        // Deactivating and reactivating the object restores the starting alpha of 0.4.
        ctrl.gameObject.SetActive(false); ctrl.gameObject.SetActive(true); Assert.Equal(0.4f, mat.color.a);
    }

    [Fact]
    public void MentionRotatesOnlyAfterItsPopIn()
    {
        var m = Make<MentionRotateCtrller>();
        m.speed = 90; Assert.Equal(Vector3.zero, m.transform.localScale);
        // The scale starts at zero and there is no rotation at 0.5 s. Full scale is reached by 1.1
        // s, and then 1 s at speed 90 lands the z angle between 85 and 105.
        Game.Run(0.5f); Angle(0, m.transform.localEulerAngles.z);
        Game.Run(0.6f); Near(Vector3.one, m.transform.localScale, 0.001f);
        Game.Run(1f); Assert.InRange(m.transform.localEulerAngles.z, 85, 105);
    }

    [Fact]
    public void StarShinesInFromNothing()
    {
        var img = Make<StarSprite>(true, typeof(Image)).GetComponent<Image>();
        // Alpha reaches 1 by 0.8 s; over the next 3 s the scale peaks at 1 and alpha dips to 0.
        Game.Run(0.8f); Near(1, img.color.a);
        float maxScale = 0, minAlpha = 1;
        for (int i = 0; i < 180; i++) { Step(); maxScale = Mathf.Max(maxScale, img.transform.localScale.x); minAlpha = Mathf.Min(minAlpha, img.color.a); }
        Near(1, maxScale); Near(0, minAlpha);
    }

    [Fact]
    public void BirdDropsItsGemAndCollectsWhenTheDropEnds()
    {
        var bird = Make<BirdCtrller>();
        // The assignment's value is the new transform, so sky is the bird's new parent. The Make
        // calls below do not reset, which keeps the bird.
        var sky = bird.transform.parent = new GameObject("sky").transform;
        bird.animBody = Make("body", bird.transform, typeof(SkeletonAnimation)).GetComponent<SkeletonAnimation>();
        bird.animGem = Make("gem", bird.transform, typeof(SkeletonAnimation)).GetComponent<SkeletonAnimation>();
        bird.Init();
        int got = 0;
        bird.collectedCB = () => got++; bird.OnHit();
        // On a hit the gem is shown and moved under sky, and the body animation speeds up to 1.5.
        Assert.True(bird.IsHit && bird.animGem.gameObject.activeSelf && bird.animGem.transform.parent == sky && bird.animBody.timeScale == 1.5f);
        Game.Run(0.9f); Assert.Equal(0, got);
        // The collect callback fires once between 0.9 s and 1.1 s, the gem returns under the bird,
        // and no second call follows in the next 2 s.
        Game.Run(0.2f); Assert.Equal(1, got); Assert.Same(bird.transform, bird.animGem.transform.parent);
        Game.Run(2); Assert.Equal(1, got);
    }

    [Fact]
    public void SkeletonAnimCallsBackWhenItsOwnEntryCompletes()
    {
        var p = Make<PlaySkeletonAnim>(true, typeof(SkeletonGraphic));
        int open = 0, close = 0, idle = 0;
        p.PlayAnim("open", false, () => open++); p.AddAnim("close", false, 0, () => close++);
        // open completes by 1.5 s, and the queued close completes between 1.5 s and 2.1 s. The
        // looping idle then calls back once per loop, giving 3 calls in 3.05 s.
        Game.Run(1.5f); Assert.Equal((1, 0), (open, close));
        Game.Run(0.6f); Assert.Equal((1, 1), (open, close));
        p.PlayAnim("idle", true, () => idle++);
        Game.Run(3.05f); Assert.Equal((1, 1, 3), (open, close, idle));
    }

    [Fact]
    public void FishSwitchesShadowAndQuality()
    {
        var f = Make<FishAnimBinder>();
        MeshRenderer shadow = f.animShadow.GetComponent<MeshRenderer>(), up = f.animUp.GetComponent<MeshRenderer>();
        GameObject spr = f.sprShadow.gameObject, anim = f.animShadow.gameObject;
        f.SwitchQuality(true); Assert.True(!spr.activeSelf && anim.activeSelf);
        f.SetShadowState(true); Assert.True(spr.activeSelf && shadow.enabled && !up.enabled);
        f.SetShadowState(false); Assert.True(!spr.activeSelf && !shadow.enabled && up.enabled);
        // Loading a sprite sets the shadow sprite's sorting order to -10 and leaves it turned -90
        // degrees about z.
        f.LoadSprite(null, "fish"); Assert.Equal(-10, f.sprShadow.sortingOrder);
        Angle(-90, spr.transform.rotation.eulerAngles.z);
    }

    [Fact]
    public void UIFitToolsLowersOnNarrowScreens()
    {
        int height = Screen.height;
        foreach (var (h, y) in new[] { (2400, 40f), (1920, 100f) })
        {
            // Screen.height is changed only around Game.Start and restored straight after, so the
            // value read at start decides the offset, and later tests see the original height.
            Screen.height = h;
            Game.Start();
            Screen.height = height;
            var fit = Make("bar", null, typeof(UIFitTools));
            fit.transform.localPosition = new Vector3(0, 100, 0);
            // At a height of 2400 the bar drops from 100 to 40; at 1920 it stays at 100.
            Step(); Assert.Equal(y, fit.transform.localPosition.y);
        }
    }
}
