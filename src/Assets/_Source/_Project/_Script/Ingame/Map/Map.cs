/*
 * Builds a grid of blocks from a MapInfo, centres it under the "blocks" child, and walks a route
 * of enemy-pass blocks from the start block to the end block. It also swaps the background,
 * unit-block tiles and BGM for each group of stages. LoadMap must run first: it fills _lstBlock,
 * _lstUnitBlock and _lstPath and sets _isLoaded. The stage-clear and scene-start handlers do
 * nothing before that flag is set. After scene start, two coroutines keep replaying a direction
 * effect along the route at a randomly changing pace.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Map : MonoBehaviour
{
    /// <summary>
    /// One step of the enemy route: its position in _lstPath, the block stood on, and the direction
    /// taken out of that block.
    /// </summary>
    public class Path
    {
        public int _index;
        public Block _block;
        public BLOCK_PASS_DIR _dir;
    }

    MapInfo _mapInfo;
    /// <summary>
    /// Row-major list in the same order as mapInfo.blocks and the pivot's children, so a block's
    /// list position equals the _index given to it in LoadMap.
    /// </summary>
    public List<Block> _lstBlock = new List<Block>();
    GameObject _pivotBlock;
    /// <summary>
    /// Only blocks whose type family is UNIT. GetNearstBlock re-sorts this list by distance, so its
    /// order is not stable.
    /// </summary>
    List<UnitBlock> _lstUnitBlock = new List<UnitBlock>();
    List<Path> _lstPath = new List<Path>();
    /// <summary>
    /// Set at the end of LoadMap and never cleared here; it gates both event handlers.
    /// </summary>
    bool _isLoaded = false;
    /// <summary>
    /// Seconds to wait between path-effect steps; Co_SetPathDirectionSpeed keeps replacing it.
    /// </summary>
    float _pathDirectionSpeed = 1.0f;
    /// <summary>
    /// The resource set applied last, or null before the first ReplaceBG. It lets repeat calls for
    /// the same id return early and decides whether the BGM must change.
    /// </summary>
    MapResourceSetInfo _curMapResourceSetInfo = null;

    void OnEnable()
    {
        EH.ON_STAGE_CLEAR += ON_STAGE_CLEAR;
        EH.ON_GAMESCENE_START += ON_GAMESCENE_INITIALIZED;
    }

    void OnDisable()
    {
        EH.ON_STAGE_CLEAR -= ON_STAGE_CLEAR;
        EH.ON_GAMESCENE_START -= ON_GAMESCENE_INITIALIZED;
    }

    void ON_STAGE_CLEAR(int stage)
    {
        if (!_isLoaded)
        {
            return;
        }
        ReplaceBG(stage);
    }

    void ON_GAMESCENE_INITIALIZED()
    {
        if (!_isLoaded)
        {
            return;
        }
        ReplaceBG(GameGlobal.Instance._ingameData._curStage);
        // Starting a coroutine by name lets StopCoroutine stop it by the same name, so a second
        // scene-start restarts the loop instead of running two copies.
        StopCoroutine("Co_PathDirection");
        StartCoroutine("Co_PathDirection");
        StopCoroutine("Co_SetPathDirectionSpeed");
        StartCoroutine("Co_SetPathDirectionSpeed");
    }

    /// <summary>
    /// Every five stages share one resource set, and the sets repeat in a cycle. Example with 3
    /// sets: stage 12 gives (12-1)/5 = 2, then 2 % 3 = 2, so the third set; stage 17 gives 3 % 3 =
    /// 0, back to the first. An empty resource list makes the int modulo throw.
    /// </summary>
    MapResourceSetInfo GetMapResourceInfo(int stage)
    {
        int stageOrder = (stage - 1) / 5;
        int stageModForBg = stageOrder % DataManager.Instance._lstMapResourceInfo.Count;
        return DataManager.Instance._lstMapResourceInfo[stageModForBg];
    }

    void ReplaceBG(int stage)
    {
        MapResourceSetInfo mapResourceSetInfo = GetMapResourceInfo(stage);
        if (mapResourceSetInfo == null)
        {
            return;
        }

        // Same set as now: background, tiles and music are all left as they are.
        if (_curMapResourceSetInfo != null
            && mapResourceSetInfo.id == _curMapResourceSetInfo.id)
        {
            return;
        }

        // BGM restarts only on the first apply or when the new set names a different bgm, so two
        // sets sharing a track keep it playing.
        bool bPlayBgm = false;
        if (_curMapResourceSetInfo == null)
        {
            bPlayBgm = true;
        }
        else
        {
            bPlayBgm = !_curMapResourceSetInfo.bgm.Equals(mapResourceSetInfo.bgm);
        }

        _curMapResourceSetInfo = mapResourceSetInfo;
        
        SpriteRenderer bgSprite = util.GetComponent<SpriteRenderer>(this.gameObject, "bg");
        bgSprite.sprite = ResourceManager.Load<Sprite>(mapResourceSetInfo.bg);

        // Only unit blocks are retiled; route and other blocks keep their look.
        foreach (var iter in _lstUnitBlock)
        {
            iter._block.SetTile(mapResourceSetInfo);
        }

        if (bPlayBgm)
        {
            SoundManager.Instance.PlayBgm(mapResourceSetInfo.bgm);
        }        
    }

    /// <summary>
    /// Places children on a grid centred on the pivot, moving right per column and down per row.
    /// Example: width 5, size 1, 20 blocks: start x = -2, start y = (4-1)/2 = 1.5; child 7 is
    /// column 2, row 1, so (0, 0.5).
    /// </summary>
    void RepositionBlocks()
    {
        float size = Settings._blockSize;

        // Row count comes from integer division, so a partial last row is not counted in the
        // vertical centring.
        float x = (-(_mapInfo.width-1) * size) / 2.0f;
        float y = ((_lstBlock.Count / _mapInfo.width - 1) * size) / 2.0f;

        // Every child of the pivot is placed, including children beyond the loaded block count.
        for (int i = 0; i < _pivotBlock.transform.childCount; i++)
        {
            var child = _pivotBlock.transform.GetChild(i);
            int xOrder = i % _mapInfo.width;
            int yOrder = i / _mapInfo.width;

            float posX = x + xOrder * size;
            float posY = y - yOrder * size;
            child.localPosition = new Vector3(posX, posY, 0);
        }
    }

    /// <summary>
    /// Pairs mapInfo.blocks[i] with child i of "blocks", so the pivot needs at least as many
    /// children as there are blocks. Repositioning and path building follow, and only then is the
    /// map marked loaded.
    /// </summary>
    public void LoadMap(MapInfo mapInfo)
    {
        _mapInfo = mapInfo;
        _pivotBlock = util.Find(this.gameObject, "blocks");
        // Clearing here restarts _lstBlock.Count at 0, which is the index each block receives.
        _lstBlock.Clear();
        int lstOrder = 0;
        foreach (var iter in mapInfo.blocks)
        {
            // Each child holds a PrefabInstance; Initialize must run before its Instance is read
            // to attach the Block.
            var goBlockRsc = _pivotBlock.transform.GetChild(lstOrder).gameObject;
            var prefabInstance = util.GetComponent<PrefabInstance>(goBlockRsc, null);
            prefabInstance.Initialize();
            var block = util.GetOrAddComponent<Block>(prefabInstance.Instance, null);
            block.Initialize(this, iter, _lstBlock.Count);
            _lstBlock.Add(block);

            if (gameutil.GetBlockTypeFamiliy(block._blockInfo.type) == BLOCK_TYPE.UNIT)
            {
                var unitBlock = new UnitBlock();
                unitBlock._block = block;
                _lstUnitBlock.Add(unitBlock);
            }

            lstOrder++;
        }
        RepositionBlocks();
        MakePaths();

        _isLoaded = true;
    }

    /// <summary>
    /// _distance is scratch space filled by GetNearstBlock just before it sorts.
    /// </summary>
    private class UnitBlock
    {
        public Block _block;
        public float _distance;
    }



    /// <summary>
    /// Matches by GameObject instance id with a linear scan of the route built so far.
    /// </summary>
    bool IsBlockInPath(Block block)
    {
        int findIndex = _lstPath.FindIndex(x => x._block.gameObject.GetInstanceID() == block.gameObject.GetInstanceID());
        return (findIndex != -1);
    }

    /// <summary>
    /// Rebuilds the route step by step from the start block, each step following the previous one's
    /// direction. A block reached a second time that has a passDir2 leaves by passDir2. For
    /// example, a crossing first left RIGHT and then DOWN. The end block is added before the walk
    /// stops.
    /// </summary>
    void MakePaths()
    {
        _lstPath.Clear();

        Path prevPath = null;

        int loopIdx = 0;
        while (true)
        {
            var nextBlock = GetNextBlock(prevPath);
            Path path = new Path
            {
                _index = _lstPath.Count,
                _block = nextBlock,
                _dir = nextBlock._blockInfo.passDir1,
            };
            // 한번 지나간 블럭 - 교차로
            if (IsBlockInPath(path._block)
                && path._block._blockInfo.passDir2 != BLOCK_PASS_DIR.NONE)
            {
                path._dir = path._block._blockInfo.passDir2;
            }

            // _index equals the list position, which GetNextPath relies on.
            _lstPath.Add(path);
            prevPath = path;

            if (path._block._blockInfo.type == BLOCK_TYPE.ENEMY_PASS_END)
            {
                break;
            }

            loopIdx++;
            // Stops after 1001 steps with an error; the partial route stays in _lstPath.
            if (loopIdx > 1000)
            {
                WTLog.LogError("Too long paths");
                return;
            }
        }
    }

    /// <summary>
    /// Wraps from the last step back to the first. With 10 steps, index 9 returns step 0 and index
    /// 4 returns step 5.
    /// </summary>
    public Path GetNextPath(int curPathIndex)
    {
        if (curPathIndex == _lstPath.Count - 1)
        {
            return _lstPath[0];
        }
        else
        {
            return _lstPath[curPathIndex + 1];
        }
    }

    /// <summary>
    /// Turns a direction into a row-major index offset: ±1 per column, ±width per row. Example with
    /// width 8 from index 10: UP gives 2, RIGHT_DOWN gives 19, LEFT_UP gives 1.
    /// </summary>
    Block GetNextBlock(Path from)
    {
        // 시작
        if (from == null)
        {
            return GetStartBlock();
        }

        // Only blocks in the ENEMY_PASS type family can be stepped from; any other block logs and
        // yields null.
        if (gameutil.GetBlockTypeFamiliy(from._block._blockInfo.type) != BLOCK_TYPE.ENEMY_PASS)
        {
            WTLog.LogError("GetNextBlock failed.");
            return null;
        }

        int blockIndex = -1;
        switch (from._dir)
        {
            case BLOCK_PASS_DIR.UP:
                blockIndex = from._block._index - _mapInfo.width;
                break;
            case BLOCK_PASS_DIR.DOWN:
                blockIndex = from._block._index + _mapInfo.width;
                break;
            case BLOCK_PASS_DIR.LEFT:
                blockIndex = from._block._index - 1;
                break;
            case BLOCK_PASS_DIR.RIGHT:
                blockIndex = from._block._index + 1;
                break;
            case BLOCK_PASS_DIR.RIGHT_UP:
                blockIndex = from._block._index + 1 - _mapInfo.width;
                break;
            case BLOCK_PASS_DIR.RIGHT_DOWN:
                blockIndex = from._block._index + 1 + _mapInfo.width;
                break;
            case BLOCK_PASS_DIR.LEFT_UP:
                blockIndex = from._block._index - 1 - _mapInfo.width;
                break;
            case BLOCK_PASS_DIR.LEFT_DOWN:
                blockIndex = from._block._index - 1 + _mapInfo.width;
                break;
            default:
                WTLog.LogError("GetNextBlock failed.");
                return null;
        }
        // An index outside the list comes back as null from GetBlock.
        return GetBlock(blockIndex);
    }

    /// <summary>
    /// Returns null rather than throwing for an index outside the list.
    /// </summary>
    public Block GetBlock(int index)
    {
        if (ListEx.HasIndex(_lstBlock, index) == false)
        {
            return null;
        }
        return _lstBlock[index];
    }

    /// <summary>
    /// First block whose type is ENEMY_PASS_START, or null when there is none.
    /// </summary>
    public Block GetStartBlock()
    {
        return _lstBlock.Find(x => x._blockInfo.type == BLOCK_TYPE.ENEMY_PASS_START);
    }

    /// <summary>
    /// Measures every unit block against pos, sorts ascending so element 0 is nearest, and returns
    /// it only if it is under 100 world units away.
    /// </summary>
    public Block GetNearstBlock(Vector3 pos)
    {
        foreach (var iter in _lstUnitBlock)
        {
            iter._distance = Vector3.Distance(iter._block.transform.position, pos);
        }
        _lstUnitBlock.Sort(delegate (UnitBlock lhs, UnitBlock rhs) {
            return lhs._distance.CompareTo(rhs._distance);
        });

        // The sort reorders _lstUnitBlock for good; the other users of the list only loop over all
        // of it, so the order does not matter to them.
        if (_lstUnitBlock[0]._distance < 100)
        {
            return _lstUnitBlock[0]._block;
        }
        return null;
    }

    /// <summary>
    /// -1 turns every highlight off. Otherwise a block is lit if it is empty or holds a unit of
    /// that level. Example with level 3: empty is on, a level-3 unit is on, a level-2 unit is off.
    /// </summary>
    public void SetUnitBlockHighlight(int unitLevel)
    {
        foreach (var unitBlock in _lstUnitBlock)
        {
            if (unitLevel == -1)
            {
                unitBlock._block.SetHighlight(false);
            }
            else
            {
                bool bMergable = unitBlock._block._unit == null ||
                    unitBlock._block._unit._level == unitLevel;
                unitBlock._block.SetHighlight(bMergable);
            }
        }
    }

    IEnumerator Co_SetPathDirectionSpeed()
    {
        while (true)
        {
            // Each step waits between about 1/60 s and 0.2 s, and that pace holds for 1 to 5
            // seconds.
            _pathDirectionSpeed = UnityEngine.Random.Range(0.01666f, 0.2f);
            yield return new WaitForSeconds(UnityEngine.Random.Range(1.0f, 5.0f));
        }
    }

    /// <summary>
    /// Primes each route block once, then loops forever, firing each block's effect with a wait
    /// between. With 4 steps the order is 1, 2, 3, 0, 1, 2, ...
    /// </summary>
    IEnumerator Co_PathDirection()
    {
        // A crossing block appears in the route twice, so it is primed twice.
        foreach (var iter in _lstPath)
        {
            iter._block.ON_GAMESCENE_START();
        }

        int pathCount = _lstPath.Count;

        for(;;)
        {
            // The wait reads _pathDirectionSpeed again at each step, so a new pace applies from
            // the next block.
            for(int i = 1; i <= pathCount; i++)
            {
                Path path = i == pathCount ? _lstPath[0] : _lstPath[i];
                path._block.PathDireciton();
                yield return new WaitForSeconds(_pathDirectionSpeed);
            }
        }
    }
}
