using UnityEngine;

/// <summary>
/// ステージ画面が一覧で持つブロック
/// </summary>
public class Block : MonoBehaviour
{
}
