/*
 * Global event channels kept as static delegate fields so they can be passed to Send; subscribers
 * attach with += and detach with -=, and any code can raise one. Send does nothing when an event
 * has no subscriber.
 */
using System;

// 이벤트 핸들러 (인자로 넘겨야 해서 event 가 아닌 필드)
public static class EH
{
    public static Action<User_Achivement> ON_ACHIVEMENT_VALUE_CHANGED;
    public static Action<AchivementLevelInfo> ON_ACHIVEMENT_COMPLETED;
    public static Action<AchivementLevelInfo> ON_ACHIVEMENT_REWARD;
    public static Action<UserClickBuffInfo> ON_CLCIK_BUFF_STATE_CHANGED;
    public static Action<Unit> ON_UNIT_FUSION;
    public static Action<Unit> ON_UNIT_SPAWN;
    public static Action<Enemy> ON_ENEMY_DIE;
    public static Action<int, int> ON_ROUND_START;          //stage, round
    public static Action<int> ON_STAGE_CLEAR;
    public static Action ON_GAMESCENE_START;
    public static Action ON_BOOS_FAIL;
    public static Action<double> ON_GOLD_GAIN;
    public static Action<ActiveSkill> ON_ACTIVE_SKILL_STATE_CHANGED;
    public static Action<CLICK_BUTTON_TYPE> ON_CLICK_BUTTON;

    /// <summary>
    /// The delegate is passed by value, so the handler list is fixed when Send is called; handlers
    /// added or removed during the call do not change who is called this time.
    /// </summary>
    public static void Send(Action action)
    {
        if (action != null)
        {
            action();
        }
    }

    public static void Send<T>(Action<T> action, T arg)
    {
        if (action != null)
        {
            action(arg);
        }
    }

    public static void Send<T1, T2>(Action<T1, T2> action, T1 arg1, T2 arg2)
    {
        if (action != null)
        {
            action(arg1, arg2);
        }
    }
}
