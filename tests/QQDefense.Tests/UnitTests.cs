/*
 * Checks unit placement and merging on the board's unit blocks through spawns, drags and the debug
 * auto-drag buttons. Dropping a unit merges it with a unit of the same level, moves it to an empty
 * block, or otherwise sends it back; each result must show both on the blocks and in the saved
 * unit data.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class UnitTests
{
    static List<Block> UnitBlocks(Host host)
    {
        return host._gameScene._map._lstBlock.FindAll(x => x._blockInfo.type == BLOCK_TYPE.UNIT);
    }

    [Fact]
    public void UnitsSpawnOnlyOntoEmptyUnitBlocks()
    {
        Host host = Scene.Start();
        // Fifteen spawns are expected to be at least the number of unit blocks, so every one is
        // filled.
        for (int i = 0; i < 15; i++)
        {
            host._gameScene.SpawnNewUnit();
        }
        Assert.All(UnitBlocks(host), x => Assert.NotNull(x._unit));
        Assert.All(host._gameScene._map._lstBlock.FindAll(x => x._blockInfo.type != BLOCK_TYPE.UNIT), x => Assert.Null(x._unit));
        Assert.False(host._gameScene.HasEmptySpawnBlock());
        Assert.Equal(UnitBlocks(host).Count, Scene.Data._lstUnitData.Count);
    }

    [Fact]
    public void ADroppedUnitMergesMovesOrGoesBack()
    {
        Host host = Scene.Start();
        host._gameScene.SpawnNewUnit();
        host._gameScene.SpawnNewUnit();
        host._gameScene.SpawnNewUnit();
        host.Wait(0.5f);
        List<Block> full = UnitBlocks(host).FindAll(x => x._unit != null);
        Block empty = UnitBlocks(host).First(x => x._unit == null);
        int fusions = 0;
        EH.ON_UNIT_FUSION += unit => fusions++;

        // A level-3 target makes the next drop a mismatch, so the unit goes back and both levels
        // stay.
        full[2]._unit.SetLevel(3);
        host.Drag(full[0]._index, full[2]._index);
        Assert.Equal(1, full[0]._unit._level);
        Assert.Equal(3, full[2]._unit._level);

        host.Drag(full[0]._index, empty._index);
        Assert.Null(full[0]._unit);
        Assert.Equal(1, empty._unit._level);

        // The moved level-1 unit meets another level 1 and merges to level 2; one block empties
        // and the unit data shrinks to 2.
        host.Drag(empty._index, full[1]._index);
        Assert.Null(empty._unit);
        Assert.Equal(2, full[1]._unit._level);
        Assert.Equal(1, fusions);
        Assert.Contains(Scene.Data._lstUnitData, x => x._blockIndex == full[1]._index && x._unitLevel == 2);
        Assert.Equal(2, Scene.Data._lstUnitData.Count);
    }

    [Fact]
    public void AutoDragMergesUnitsOfTheSameLevelUntilItIsTurnedOff()
    {
        Host host = Scene.Start();
        Scene.Data._curUnitSpawnDuration = 1000f;
        for (int i = 0; i < 4; i++)
        {
            host._gameScene.SpawnNewUnit();
        }
        // Debug btn5 turns auto-drag on; four level-1 units merge pairwise into two level 2 and
        // then one level 3 within 6 s.
        host.Click("debug/AnchorTop/btns/btn5");
        host.Wait(6f);
        Assert.Contains(UnitBlocks(host), x => x._unit != null && x._unit._level == 3);

        // After btn4 turns it off, two new level-1 units stay unmerged.
        host.Click("debug/AnchorTop/btns/btn4");
        host._gameScene.SpawnNewUnit();
        host._gameScene.SpawnNewUnit();
        host.Wait(3f);
        Assert.Equal(2, UnitBlocks(host).Count(x => x._unit != null && x._unit._level == 1));
    }
}
