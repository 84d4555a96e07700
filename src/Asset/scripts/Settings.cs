using UnityEngine;

public static class Settings
{
    public static float _blockSize = 100f;
    public static float _prefabScale = 1f;

    // 적 색상 (적 종류를 한바퀴 돌 때마다 바뀜)
    public static Color[] _enemyColors = new Color[]
    {
        new Color(1f, 1f, 1f),
        new Color(1f, 0.6f, 0.6f),
        new Color(0.6f, 1f, 0.6f),
        new Color(0.6f, 0.6f, 1f),
        new Color(1f, 1f, 0.5f),
    };
}
