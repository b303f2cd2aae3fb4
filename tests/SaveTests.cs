/*
 * Tests saved state at two levels. Activation recorders and a lever are built into level 1's
 * prefab, the level is loaded, the lever is clicked, and a restart on the same save folder checks
 * what comes back and what the clear actions wipe. SQLHandler is then tested directly for values
 * per slot, the slot list and skipped writes. SQLExecuteHandler is tested on a plain table with a
 * unique column.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using ColData = SQLExecuteHandler.ColData;

// Saved state and the SQLite tables.
public class SaveTests
{
    // A level's checkpoint asset, kept in slot 0.
    public static Checkpoint Checkpoint(string id, int checks)
    {
        // ChecksCount is the count the checkpoint is built with; the ID wraps the given id in a
        // new IDRecorder.
        var cp = ScriptableObject.CreateInstance<Checkpoint>();
        cp.ChecksCount = checks;
        cp.ID = ScriptableObject.CreateInstance<IDRecorder>();
        cp.ID.ID = id;
        return cp;
    }

    static T Recorder<T>(Transform page, string id, bool unique, bool active) where T : ActivationRecorder
    {
        var r = World.Make(id, page).AddComponent<T>();
        r.ID = ScriptableObject.CreateInstance<IDRecorder>();
        r.ID.ID = id;
        r.ID.IsUnique = unique;
        r.DefaultActivation = active;
        // Both lists share one empty array, so the recorder has no paired or opposed objects to
        // toggle.
        r.PairGos = r.AdverseGos = new GameObject[0];
        // the prefab holds the other state, so only the restore shows the right one
        r.gameObject.SetActive(!active);
        return r;
    }

    // A clickable node; its parts are added before it wakes.
    static GameObject Lever(Transform page, string name)
    {
        var go = World.Make(name, page);
        go.AddComponent<NodeController>().NodeHasClickEvent = true;
        return go;
    }

    // Level 1's prefab: a door kept in slot 0, a lamp in system data, a gate shown by a checkpoint, and a lever
    // that checks it, lights the lamp and closes the door by key; then the level loads.
    static (GameObject door, GameObject lamp, GameObject gate, GameObject lever) Build()
    {
        // Parts are added to the prefab loaded from Resources; World.Play then loads the level,
        // and the objects returned are found under its root, not the prefab objects just built.
        var page = Resources.Load<SceneInfo>("Data/Levels/Level1").SceneGo.transform.Find("Game/Page1");
        // The door is active by default and not unique, so it goes to slot 0; the lamp is unique
        // and starts off; the gate starts off and follows its checkpoint.
        var door = Recorder<ActivationRecorder>(page, "Door", false, true);
        var lamp = Recorder<ActivationRecorder>(page, "Lamp", true, false);
        var gate = Recorder<ActivationRecorderWithCheckpoint>(page, "Gate", false, false);
        gate.checkpoint = Checkpoint("GateOpen", 1);
        var go = Lever(page, "Lever");
        go.AddComponent<CheckCheckpointAction>().checkpoint = new[] { gate.checkpoint };
        go.AddComponent<ActivationAction>().ActivateGos.Add(lamp.gameObject);
        var key = go.AddComponent<ActivationWithKeyAction>();
        key.ActiveIds = new List<IDRecorder>();
        // The key action deactivates the door by its ID, with nothing to activate.
        key.DeactiveIds = new List<IDRecorder> { door.ID };
        go.SetActive(true);
        page = World.Play().Find("Game/Page1");
        return (page.Find("Door").gameObject, page.Find("Lamp").gameObject, page.Find("Gate").gameObject, page.Find("Lever").gameObject);
    }

    [Fact]
    public void RecordedActivationComesBackAfterARestartUntilItsDataIsCleared()
    {
        World.Start();
        var (door, lamp, gate, lever) = Build();
        Assert.True(door.activeSelf);
        Assert.False(lamp.activeSelf);
        Assert.False(gate.activeSelf);
        // One click flips all three objects from their defaults.
        World.Click(lever, 0.15f);
        Assert.False(door.activeSelf);
        Assert.True(lamp.activeSelf);
        Assert.True(gate.activeSelf);
        // Restart keeps the save folder, so the rebuilt level restores the clicked states rather
        // than the defaults.
        World.Restart();
        (door, lamp, gate, lever) = Build();
        Assert.False(door.activeSelf);
        Assert.True(lamp.activeSelf);
        Assert.True(gate.activeSelf);
        // clearing slot 0 keeps the system data
        var page = lever.transform.parent;
        var clear = Lever(page, "ClearLevel");
        clear.AddComponent<ClearLevelSQLData>();
        // ClearLevelSQLData brings the door back to its default but leaves the unique lamp lit;
        // ClearAllSQLData then turns the lamp off as well.
        World.Click(World.Wake(clear), 0.15f);
        Assert.True(door.activeSelf);
        Assert.True(lamp.activeSelf);
        clear = Lever(page, "ClearAll");
        clear.AddComponent<ClearAllSQLData>();
        World.Click(World.Wake(clear), 0.15f);
        Assert.False(lamp.activeSelf);
        // This class has no Dispose, so the exception check runs here.
        World.NoExceptions();
    }

    [Fact]
    public void SqlHandlerKeepsValuesBySlotAndTheSlotListAndSkipsUnchangedValues()
    {
        World.Start();
        var sh = World.Get<SQLHandler>();
        var slots = sh.SystemTitles.ExistTempDataSlotsTitle;
        // The arguments are key, value and slot; in GetTempData the middle argument is the
        // default, so reading door from slot 1 gives 2.
        sh.SetTempData("door", 1, 0);
        sh.SetTempData("door", 2, 1);
        sh.SetSystemData("volume", 0.5f);
        Assert.Equal(2, sh.GetTempData("door", 0, 1));
        // Writes to slots 0 and 1 put both slots in the system slot list.
        Assert.Equal(new List<int> { 0, 1 }, sh.GetSystemData(slots, new List<int>()));
        // Deleting slot 1 makes its door read the default 0, leaves slot 0 at 1 and drops 1 from
        // the slot list.
        sh.DeleteTempData(1);
        Assert.Equal(0, sh.GetTempData("door", 0, 1));
        Assert.Equal(1, sh.GetTempData("door", 0, 0));
        Assert.Equal(new List<int> { 0 }, sh.GetSystemData(slots, new List<int>()));
        // an unchanged value writes nothing
        foreach (var file in Directory.GetFiles(Application.persistentDataPath))
        {
            File.Delete(file);
        }
        // Slot 0 already holds 1, so the write is skipped and no file appears in the emptied
        // folder.
        sh.SetTempData("door", 1, 0);
        Assert.Empty(Directory.GetFiles(Application.persistentDataPath));
        // After DeleteAllData every read returns its default and the slot list is empty.
        sh.DeleteAllData();
        Assert.Equal(0, sh.GetTempData("door", 0, 0));
        Assert.Equal(1f, sh.GetSystemData("volume", 1f));
        Assert.Empty(sh.GetSystemData(slots, new List<int>()));
    }

    /// <summary>
    /// Name is the unique column; null values give just the column layout for creating a table or
    /// reading every row.
    /// </summary>
    static ColData[] Row(string name, string score)
    {
        return new[] { new ColData { ColName = "Name", IsUnique = true, Value = name }, new ColData { ColName = "Score", Value = score } };
    }

    [Fact]
    public void SqliteTableAddsReplacesGetsAndDeletesRows()
    {
        World.Start(boot: false);
        var db = new SQLExecuteHandler(new SQLExecuteHandler.Settings { SQL_DB_NAME = "save" });
        db.CreateTable("Scores", Row(null, null));
        db.AddOrReplaceData("Scores", Row("ann", "1"));
        // A second row with the same unique Name replaces the first, so ann's score goes from 1 to
        // 5.
        db.AddOrReplaceData("Scores", Row("ann", "5"));
        db.AddOrReplaceData("Scores", Row("bob", "3"));
        // Index 1 picks the Score column from the row matched on Name.
        Assert.Equal("5", db.GetData("Scores", Row("ann", null), 1).Value);
        Assert.Equal(new[] { "ann 5", "bob 3" }, db.GetAllData("Scores", Row(null, null)).Select(r => r[0].Value + " " + r[1].Value));
        db.DeleteTable("Scores");
        // Once the table is deleted, reading every row gives an empty result instead of throwing.
        Assert.Empty(db.GetAllData("Scores", Row(null, null)));
    }
}
