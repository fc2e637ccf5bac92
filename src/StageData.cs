/*
 * Holds static game-wide stage state: the current stage and world numbers, flags for map display
 * and refresh, a two-slot endless-event buffer, a fixed table of stage display names, and a
 * tutorial stage list. Because every member is static, all scripts share the same values no matter
 * how many StageData components exist.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleSQL;

public partial class StageData : MonoBehaviour {
	public static int stageNumber = 0; //stage맵타입
	public static int worldNumber = 0;
    static bool endlessEventFlag;
    static bool oldMapEventFlag;

	public static bool NotUpdateFlag = false; 	// 게임 맵데이터는 join 시에 이미 전송받고 캐싱하므로 
													// 마이페이지 캐릭터창 진입 시에 update외에는 불필요 => Application
													// 앱에 stageMapData 데이터 싱글턴저장
	public static bool OldMapFlag = false;		// 아찔한 사건 이벤트 땐 시간여행인 일반 맵 보여줌

	/// <summary>
	/// Fixed at two slots by this initializer; each slot stays null until assigned.
	/// </summary>
	public static string[] endlessEventStageData = new string[2];

	/// <summary>
	/// Readonly fixes only the array reference, so elements can still be overwritten. It holds 72
	/// names, eight per world, ordered as the row labels show, so w-s sits at (w-1)*8+(s-1); for
	/// 2-3 that is 8+2=10. Color and size tags are Unity rich text.
	/// </summary>
	public static readonly string[] data = {
		"메피스토",		"슬로스치",			"욕정의진주",				"지옥고양이",			// 1-1, 1-2 , 1-3 , 1-4
		"시간여행1",		"러스트猛데빌",		"토레스",					"알버트",			// 1-5, 1-6 , 1-7 , 1-8
		"웬디",			"Sinsloth",			"새벽의야수",				"알비스입니다",		// 2-1, 2-2 , 2-3 , 2-4
		"시간여행2",		"Gluttony",			"메샬론",					"세스자매",			// 2-5, 2-6 , 2-7 , 2-8
		"스카라비",		"우르카",				"네가타이거",			"웬디",				// 3-1, 3-2 , 3-3 , 3-4
		"시간여행3",		"이블로스트",			"플레이그맨",			"SIN",				// 3-5, 3-6 , 3-7 , 3-8
		"루시퍼",			"<color=#FF7F27>알부스</color>",	"<color=#FF7F27>라이이</color>",		"<color=#FF7F27>벨버</color>",		// 4-1, 4-2 , 4-3 , 4-4
		"시간여행4"		,"<color=#FF7F27>울트라루시퍼</color>","맷돼지","<color=#FF7F27>파데이시스</color>",		// 4-5, 4-6 , 4-7 , 4-8
		"스브스브",		"섬망의데빌",		"가브리엘",					"망연하",				// 5-1, 5-2 , 5-3 , 5-4
		"시간여행5"		,"욕망보스",			"루시",						"우울보스",			// 5-5, 5-6 , 5-7 , 5-8
		"메라가",			"폭식보스",			"색욕보스",				"잔혹쌍둥이",			// 6-1, 6-2, 6-3 , 6-4
		"시간여행6"		,"대죄보스",			"마신보스",				"오름베타",				// 6-5, 6-6 , 6-7 , 6-8
		"응애",			"<size=14>그부형제BOSS</size>",			"<size=14>엔데풀타임BOSS</size>",		"프림스",				// 7-1, 7-2 , 7-3 , 7-4
		"<color=#B200FF>시간여행7</color>","그딜짜BOSS",		"반딤알비스🌟","<color=#B200FF>신의야협전</color>",	// 7-5, 7-6 , 7-7 , 7-8
		"? ? ?",			"? ? ?",				"? ? ?",					"? ? ?",				// 8-1, 8-2, 8-3, 8-4
		"? ? ?",			"? ? ?",				"? ? ?",					"? ? ?",				// 8-5, 8-6, 8-7, 8-8
		"? ? ?",			"? ? ?",				"? ? ?",					"? ? ?",				// 9-1, 9-2, 9-3, 9-4
		"? ? ?",			"? ? ?",				"? ? ?",					"? ? ?"				// 9-5, 9-6, 9-7, 9-8
	};

	/// <summary>
	/// Not initialized here, so it is null until assigned.
	/// </summary>
	public static List<TutorialStageData> tutorialStageData;
}
