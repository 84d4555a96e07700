/*
 * Reads and edits the player's owned artifacts held in the in-game save, and turns their table
 * levels into bonuses: a lightning chance from the first matching artifact and extra damage summed
 * over all of them. Legendary artifacts are told apart only by their id range.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ArtifactHelper {
    static List<User_Artifact> _lstUserArtifact { get { return GameGlobal.Instance._ingameData._lstUserArtifact; } }

    //번개 확률 증가 유물
    public static float _lightningBoltPercent {
        get {
            foreach (User_Artifact art in _lstUserArtifact) {
                if (DataManager.Instance._dicArtifactInfo[art.id].type == ARTIFACT_TYPE.INCREASE_LIGHTNING_BOLT_PROB) {
                    // Returns the first match only, so a second artifact of this type adds
                    // nothing; the result is 0 when none is owned.
                    return DataManager.Instance.GetArtifactLevelInfo(art.id, art.level).value;
                }
            }
            return 0f;
        }
    }
    public static void Clear() {
        _lstUserArtifact.Clear();
    }
    public static void Remove(User_Artifact userArtifact) {
        _lstUserArtifact.Remove(userArtifact);
        // Buffs are refreshed right after the removal so they are recomputed without this
        // artifact.
        StageHelper.RefreshBuff();
    }
    public static bool IsLegend(int id) {
        // Ids at or above Define.ARTIFACT_HIGH_ID count as legendary.
        return id >= Define.ARTIFACT_HIGH_ID;
    }
    public static int GetUserArtifactCount(bool isLegend) {
        return _lstUserArtifact.FindAll(x => IsLegend(x.id) == isLegend).Count;
    }
    public static int GetTotalUserArtifactCount() {
        return _lstUserArtifact.Count;
    }
    public static double GetAddDamageByArtifact() {
        double total = 0;
        foreach (User_Artifact art in _lstUserArtifact) {
            total += DataManager.Instance.GetArtifactLevelInfo(art.id, art.level).addDamage;
        }
        return total;
    }
}
