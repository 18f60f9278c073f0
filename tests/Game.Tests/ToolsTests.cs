/*
 * J34-J36, the tools: the obstacle layout read from the shipped XML, the object pools and the level
 * helpers. Each test builds the objects the tool sits on and starts it as the engine or its caller
 * would.
 */
using System;
using System.Linq;
using System.Reflection;
using Com.MidaTo;
using LlockhamIndustries.Decals;
using UnityEngine;
using Xunit;
using MidaTo = Com.MidaTo.ObjectPooling;

public class ToolsTests : GameTest
{
    /// <summary>A prefab: kept under an inactive holder, so it never wakes.</summary>
    static GameObject Prefab(string name, params Type[] components)
    {
        // Anything under an inactive holder is inactive in the hierarchy, so the added components
        // never run Awake; copies made by Instantiate without a parent land at the root, active,
        // and do wake.
        var holder = new GameObject("Prefabs");
        holder.SetActive(false);
        var prefab = new GameObject(name);
        prefab.transform.SetParent(holder.transform);
        foreach (Type type in components)
            prefab.AddComponent(type);
        return prefab;
    }

    /// <summary>What a pool's caller does: takes the next object and turns it on.</summary>
    static GameObject Serve(Func<GameObject> next)
    {
        // A pool at its maximum hands back null, so the null-conditional lets the tests assert on
        // that null instead of throwing.
        GameObject go = next();
        go?.SetActive(true);
        return go;
    }

    /// <summary>The four poolers, as the runner and the challenges build them, from 1 to 2 objects.</summary>
    static Func<GameObject>[] Poolers(GameObject prefab)
    {
        // Every pooler gets 1 starting object, a maximum of 2, the same prefab and no parent; the
        // behaviour and component poolers hand out components, so their lambdas map them to the
        // GameObject and keep a null as null.
        var behaviours = new BehaviourPooler<ProjectionRenderer>(1, 2, prefab, null);
        var components = new MidaTo.ComponentPooler<SkinnedMeshRenderer>(1, 2, prefab, null);
        return new Func<GameObject>[] { new Pooler(1, 2, prefab, null).GetNext, () => behaviours.GetNext()?.gameObject,
            new MidaTo.Pooler(1, 2, prefab, null).GetNext, () => components.GetNext()?.gameObject };
    }

    [Fact]
    public void J34_LoadXml_places_each_obstacle_of_the_shipped_layout_under_itself_then_removes_itself()
    {
        // The shipped layout refers to its obstacles by these resource paths, so both prefabs must
        // be registered before the loader runs.
        StandIn.AddResource("Obstacles/Banco", Prefab("Banco"));
        StandIn.AddResource("Obstacles/Carrello", Prefab("Carrello"));
        var level = new GameObject("Level");
        // Inactive so xmlFile is in place before the component wakes; activating it later runs the
        // loader, and the Step gives it the frame its placement needs.
        level.SetActive(false);
        level.transform.position = new Vector3(0, 0, 100);
        level.AddComponent<LoadXml>().xmlFile = new TextAsset(System.IO.File.ReadAllText(Application.dataPath + "/Ostacoli.xml")) { name = "Livello" };
        level.SetActive(true);
        StandIn.Step();
        Transform[] placed = level.transform.GetAllChildDepth1();
        Assert.Equal(new[] { "Banco(Clone)", "Banco(Clone)", "Carrello(Clone)" }, placed.Select(t => t.name));
        // The level has identity rotation and scale at z 100, so a world position of (3, 0, 125)
        // means the second obstacle sits at local (3, 0, 25).
        Assert.Equal(new Vector3(3, 0, 125), placed[1].position);
        Assert.Equal(90, placed[2].eulerAngles.y, 3);
        // Unity's bool conversion is false for a destroyed component, so this checks that the
        // loader removed itself after placing.
        Assert.False(level.GetComponent<LoadXml>());
    }

    [Fact]
    public void J35_pools_serve_grow_and_take_back_what_is_disabled()
    {
        foreach (Func<GameObject> next in Poolers(Prefab("Ball", typeof(ProjectionRenderer), typeof(SkinnedMeshRenderer))))
        {
            // The first object stays active, so the second call cannot reuse it and must build a
            // new one, still within the maximum of 2.
            GameObject first = Serve(next), grown = Serve(next);
            Assert.True(grown && grown != first);
            // Disabling is how an object goes back to a pool; the next serve must return it rather
            // than grow.
            first.SetActive(false);
            Assert.Same(first, Serve(next));
        }
        new GameObject("Player");
        var pool = new GameObject("Pool");
        pool.SetActive(false);
        // The pool stays inactive until size and all four prefabs are set, then activating it sets
        // Instance.
        var tiles = pool.AddComponent<SimplePoolDalletia>();
        tiles.size = 2;
        tiles.prefab1 = tiles.prefab2 = tiles.prefab3 = tiles.prefab4 = Prefab("Tile", typeof(TileScriptDalletia));
        pool.SetActive(true);
        TileScriptDalletia tile = SimplePoolDalletia.Instance.GetObj1();
        tile.gameObject.SetActive(true);
        Assert.NotSame(tile, SimplePoolDalletia.Instance.GetObj1());
        tile.gameObject.SetActive(false);
        Assert.Same(tile, SimplePoolDalletia.Instance.GetObj1());
    }

    [Fact]
    public void Pools_at_their_maximum_serve_null_and_ObjectPoolerItem_grows_only_when_allowed()
    {
        GameObject prefab = Prefab("Ball", typeof(ProjectionRenderer), typeof(SkinnedMeshRenderer));
        foreach (Func<GameObject> next in Poolers(prefab))
        {
            // Two served objects kept active fill the maximum of 2, so the third request returns
            // null instead of growing.
            Serve(next);
            Serve(next);
            Assert.Null(next());
        }
        foreach (bool willGrow in new[] { false, true })
        {
            // Two objects up front; willGrow alone decides whether a third request while both are
            // active returns anything.
            var item = new ObjectPoolerItem(prefab, 2, willGrow, new GameObject("Pool").transform);
            GameObject first = Serve(item.GetObject);
            Assert.NotSame(first, Serve(item.GetObject));
            Assert.Equal(willGrow, item.GetObject() != null);
            first.SetActive(false);
            Assert.Same(first, item.GetObject());
        }
        // Even with no objects made up front, an item allowed to grow hands one out.
        Assert.NotNull(new ObjectPoolerItem(prefab, 0, true, null).GetObject());
        // The same reuse check with both notification components attached, so their presence must
        // not stop an object from being served again.
        GameObject marked = Prefab("Marked", typeof(ProjectionRenderer), typeof(SkinnedMeshRenderer), typeof(NotificationComponent), typeof(MidaTo.NotificationComponent));
        foreach (Func<GameObject> next in Poolers(marked))
        {
            GameObject first = Serve(next);
            first.SetActive(false);
            Assert.Same(first, Serve(next));
        }
    }

    [Fact]
    public void J36_EditorPrefabTest_chains_tiles_at_each_mainJoint_and_drops_the_far_ones()
    {
        new GameObject("Player");
        // The runner sits on an inactive prefab so its scripts stay asleep; the test only moves
        // its transform later.
        Player player = Prefab("Runner", typeof(Player)).GetComponent<Player>();
        GameObject tile = Prefab("Tile", typeof(TileScriptDalletia));
        Transform joint = new GameObject("Joint").transform;
        joint.SetParent(tile.transform);
        // The joint is 50 ahead of the tile's origin; each new tile starts at the previous tile's
        // mainJoint, so from lastTile at the origin the chain runs 50, 100, 150.
        joint.localPosition = new Vector3(0, 0, 50);
        tile.GetComponent<TileScriptDalletia>().mainJoint = joint;
        var editor = new GameObject("Editor");
        editor.SetActive(false);
        var chain = editor.AddComponent<EditorPrefabTest>();
        chain.prefabGenerator = new GameObject("Generator");
        chain.player = player;
        chain.prefabTile = tile;
        // An instantiated copy is active at the root and at the origin, and starts the chain.
        chain.lastTile = UnityEngine.Object.Instantiate(tile).GetComponent<TileScriptDalletia>();
        editor.SetActive(true);
        StandIn.Step();
        Assert.False(chain.prefabGenerator.activeSelf);
        TileScriptDalletia first = chain.activeTile[0];
        Assert.Equal(new[] { 50f, 100f, 150f }, chain.activeTile.Select(t => t.transform.position.z));
        // With the player at z 200, two frames later the tile at 50 is out of activeTile and
        // deactivated, while 100 and 150 stay.
        player.transform.position = new Vector3(0, 0, 200);
        StandIn.Step(2);
        Assert.Equal(new[] { 100f, 150f }, chain.activeTile.Select(t => t.transform.position.z));
        Assert.False(first.gameObject.activeSelf);
    }

    [Fact]
    public void J36_LightMapAssign_copies_the_prefab_lightmap_to_each_copy_at_multiples_of_the_offset()
    {
        var piece = new GameObject("Tunnel", typeof(MeshRenderer));
        piece.GetComponent<MeshRenderer>().lightmapIndex = 2;
        piece.GetComponent<MeshRenderer>().lightmapScaleOffset = new Vector4(0.5f, 0.5f, 0, 0.5f);
        var assign = new GameObject("Lightmaps").AddComponent<LightMapAssign>();
        assign.prefab = piece;
        // The copies are expected at one to four times this offset: z 10, 20, 30 and 40.
        assign.offset = new Vector3(0, 0, 10);
        StandIn.Step();
        // The source piece also has a MeshRenderer, so it is filtered out to leave only the
        // copies.
        MeshRenderer[] copies = UnityEngine.Object.FindObjectsOfType<MeshRenderer>().Where(r => r.gameObject != piece).ToArray();
        Assert.Equal(new[] { 10f, 20f, 30f, 40f }, copies.Select(r => r.transform.position.z).OrderBy(z => z));
        Assert.All(copies, r => Assert.Equal((2, new Vector4(0.5f, 0.5f, 0, 0.5f)), (r.lightmapIndex, r.lightmapScaleOffset)));
    }

    [Fact]
    public void J36_CombineMesh_merges_the_meshes_into_its_own_and_removes_the_component()
    {
        var desks = new GameObject("Desks");
        desks.SetActive(false);
        // The merged vertices come out as (0,0,0) and (0,0,3), so they are in this object's local
        // space: the child's offset is kept and the parent's x of 5 is not added.
        desks.transform.position = new Vector3(5, 0, 0);
        var combine = desks.AddComponent<CombineMesh>();
        var desk = new GameObject("Desk", typeof(MeshFilter));
        desk.transform.SetParent(desks.transform);
        desk.transform.localPosition = new Vector3(0, 0, 3);
        combine.meshFilters = new[] { desks.GetComponent<MeshFilter>(), desk.GetComponent<MeshFilter>() };
        foreach (MeshFilter filter in combine.meshFilters)
            filter.sharedMesh = new Mesh { vertices = new[] { Vector3.zero } };
        desks.SetActive(true);
        StandIn.Step();
        Assert.Equal(new[] { Vector3.zero, new Vector3(0, 0, 3) }, desks.GetComponent<MeshFilter>().sharedMesh.vertices);
        // After merging, the child that gave its mesh is destroyed, which Unity's bool conversion
        // reports as false.
        Assert.False(desk);
        Assert.False(desks.GetComponent<CombineMesh>());
    }

    [Fact]
    public void J36_TestProgression_computes_its_table_on_Start_and_again_on_reload()
    {
        var table = new GameObject("Progression").AddComponent<TestProgression>();
        // Each level's need doubles from expBase: 100, 200, 400, 800; prices rise by priceBase
        // times priceIncr, 50 × 0.5 = 25, giving 50, 75, 100.
        table.expBase = 100;
        table.expIncr = 2;
        table.priceBase = 50;
        table.priceIncr = 0.5f;
        table.minReward = 40;
        table.maxReward = 80;
        StandIn.Step();
        // The tables are private fields, so this local function reads one by name through
        // reflection.
        int[] Column(string name) { return (int[])typeof(TestProgression).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(table); }
        Assert.Equal(new[] { 100, 200, 400, 800 }, Column("nextExps").Take(4));
        Assert.Equal(new[] { 50, 75, 100 }, Column("prices").Take(3));
        Assert.Equal(new[] { 120, 210 }, Column("costs").Take(2));

        table.expBase = 10;
        // Setting reload makes the next frame recompute with the new expBase, 10, 20, 40, 80, and
        // clear the flag.
        table.reload = true;
        StandIn.Step();
        Assert.Equal(new[] { 10, 20, 40, 80 }, Column("nextExps").Take(4));
        Assert.False(table.reload);
    }

    [Fact]
    public void J36_TransformExtension_gives_the_hierarchy_path_and_the_depth1_children()
    {
        Transform school = new GameObject("School").transform, hall = new GameObject("Hall").transform;
        Transform desk = new GameObject("Desk").transform, door = new GameObject("Door").transform;
        hall.SetParent(school);
        desk.SetParent(hall);
        door.SetParent(school);
        // The path joins the names from the root down, separated by slashes.
        Assert.Equal("School/Hall/Desk", desk.GetHierarchyPath());
        // Only direct children, in sibling order; Desk under Hall is left out.
        Assert.Equal(new[] { hall, door }, school.GetAllChildDepth1());
    }
}
