using UnityEngine;

public enum AUTOABILITY_CONDITION
{
	/// <summary>
	/// Members follow on from HpUp = 2 with implicit values, so inserting, removing or reordering
	/// any member renumbers everything after it; stored or serialized values would then point at
	/// different conditions.
	/// </summary>
	None = 0,			//< 없음.
	NONE = None,
	NULL = None,
	/// <summary>
	/// Invalid is the unused value 1: no condition may carry it (the striker table check reports it).
	/// </summary>
	Invalid = 1,
	/// <summary>
	/// The value 1 is unused; HpUp starts at 2, so HpDown is 3, StrikeDamage is 4, and so on.
	/// </summary>
	HpUp = 2,			//< HP 증가.
	HpDown,				//< HP 감소.
	StrikeDamage,		//< 스트라이크 대미지.
	HitDamage,			//< 피격 대미지.
	UseSkill,			//< 스킬 사용.
	HasDebuff,			//< 디버프 사용.
	HasBuff,			//< 버프 사용.
	IsCritical,			//< 크리티컬.
	HitDebuffDamage,	//< 디버프로 인한 공격당함.
	IsDodge,			//< 회피.

	IsBuffReflection,	//< 버프 반사.

	HitCriticalDamage,	//< 크리티컬 대미지.
	HasDot,				//< HP 닳기 상태이상
	IsBuff,				//< 버프 상태이상
	InRange,			//< 범위 내
	OutRange,			//< 범위 밖
	WhenTag,			//< 특정 태그
	TargetBuff,			//< 타겟에 보호막 상태일 때
	IsDamageReflecton,  //< 피격 대미지 반사 상태이상
	HpDown2,            //< HP 감소.
	UseStriker,			//< 스트라이커 스킬 사용
	Die,				//< 죽음

	UseSkillOnSignal,	//< 신호 받아 스킬 사용

	StrikeDamageWithSubType, //< 스트라이크 대미지 (특정유닛만)
	HitDamageWithSubType, //< 피격 대미지 (특정유닛만)

	Hit,				//<  때릴때
	StrikeAttempt,		//  공격 시도

	HitGuardBreak, //   가드 재껴서 공격시..
	HitAbility, // 어빌리티 발동시
	StrikeEnemyHpAbove, //내가 때린 적의 HP가 지정 퍼센트 이상일 때
	StrikeEnemyHpBelow, //내가 때린 적의 HP가 지정 퍼센트 이하일 때

	/// <summary>
	/// Max is one past the last condition (here 33). Keep it last so it can serve as a count or
	/// loop bound.
	/// </summary>
	Max,
}

public enum AUTOPLAY
{
	NotUse = 0,		//< 미사용 자동 전투.
	Disable,		//< 사용 안함.
	Move,			//< 이동만 함.
	Skill,			//< 스킬 사용. 
	SkillAndGimmick,//< 스킬과 기믹.
	/// <summary>
	/// Full auto, set for raid, alliance, realtime PvP, single chaotic and skill preview; it is the
	/// highest level, so it enables the auto button like every level above Lock.
	/// </summary>
	Ultimate,
	/// <summary>
	/// Lock is Disable: only levels above it show the auto button.
	/// </summary>
	Lock = Disable,
};

public enum AttackType
{
	Defense,		// 방어력만 사용.
	Attack,			// 공격력만 사용.
	Complex,		// 합.
	Support,		// 지원형
	None,
}

enum BATTLE_WEIGHT
{
	Critical = 0,
	CriticalDamage,
	Dodge,
	AttackSpeed,
	MoveSpeed,
	RecoveryRate,
	ResisFiret,
	ResistCold,
	ResistLightning,
	ResistPoison,
	ResistMind,
	ArmorPenetrate,
	CrowdControlTime,
	CoolTime,
	/// <summary>
	/// Max equals the number of weights (14) and can size arrays indexed by this enum, so new
	/// weights go before it.
	/// </summary>
	Max,
};

public enum BOSS_ATTACKTYPE
{
	Normal = 0,
	Ground = 1,
	Object = 2,
	Recall = 3,
	Wide = 4,
}

public enum BUILD_TYPE
{
	GLOBAL,		//<	글로벌
	CN_IOS,		//<	iOS 차이나
	CN_MSDK,	//<	MSDK 차이나
	CN_COSDK,	//  COSDK 차이나
	CN_XIAOMI,	//  XIAOMI 차이나
};

public enum BillingErrorCode
{
	VERIFY = 1	// 영수증 검증 실패
};

public enum BuildPlatform
{
	WebPlayer = 0,		//< 웹 플랫폼용.
	Standalones,		//< PC용.
	IOS,				//< 아이오에스용.
	Android,			//< 안드로이드용.
	WP8,				//< WP8용.
};

public enum CALL_TYPE
{
	CLEAR_STAGE = 1,	// 스테이지 클리어
	LOGIN = 2,			// 로그인
	ENTER_SHOP = 3,		// 상점 입장
	GOLD = 4,			// 골드 얻음
};

public enum CHAOTICSTONE_REWARD_STATUS
{
	DEFAULT = 0,
	ALREADY_ENOUGH,				//< 이미 충분함
	AFTER_ENOUGH,				//< 곧 충분해짐
};
public enum CHARACTER_TYPE
{
	Player = 0,			// 플레이어 

	Monster = 1,		// Monster - 적.

	Enemy = 2,			// NpcEnemy

	// Monster - 아군.
	Friend = 3,			// NpcFriend.	

	Gimmick = 4,		// NpcGimmick.
	IntrusionAlly = 5,	// 난입 - 아군.

	/// <summary>
	/// Other names of the player's own hero (type 0, see AI.GetCharacterType) and of a gimmick.
	/// </summary>
	Me = Player,
	Hero = Player,
	HERO = Player,
	PLAYER = Player,
	None = Player,
	GIMMICK = Gimmick,
};
public enum CHAT_SERVER_TYPE
{
	LOBBY,
	ALLIANCE,	
	MULTI,
	/// <summary>
	/// One past the real servers: the type of a chat list not yet bound to one.
	/// </summary>
	MAX,
	/// <summary>
	/// CURRENT sits at 99, outside the 0..2 range of the real servers, so it cannot collide with
	/// them as more server types are added.
	/// </summary>
	CURRENT = 99,
}

public enum CHAT_TYPE
{
	/// <summary>
	/// With no explicit value, NONE is 0, which is also the default for an unassigned field of this
	/// type.
	/// </summary>
	NONE,			// 디폴트 - 실질적으로는 undefined 용도로 쓰임
	ANNO,			// 공지
	COMMON,			// 웹 채팅, 일반 채팅
	SHOP,			// 상점
	GACHA,			// 가챠
	CRAFT,			// 조합
	EVOLVE,			// 진화
	BEYOND,			// 초월
	AWAKEN,			// 각성
	HIDDENSTAGE,	// 숨겨진 스테이지
	GET,			// 회득
	MACRO,			// 매크로 감지!
	INVITE_VILLAIN_MULTI,   // 빌런 멀티 초대

	HERO_TIER_UP,		// 영웅 Tier 상승

	// 얼라이언스 채팅 타입
	ALLIANCE_ENTERCHANNEL			= 5000, // 들어오는채팅
	ALLIANCE_KICK					= 5001, // 추방
	ALLIANCE_DELEGATE				= 5002, // 위임
	ALLIANCE_JOIN_ACCEPT			= 5003, // 가입수락
	ALLIANCE_LEAVE_JOIN				= 5004, // 가입제한(자신이 탈퇴)

	//< 핵유저
	CHAT_BLOCKED							= 9000,
	CHAT_BLOCKED_LOWSHIELDLEVEL				= 9001,
}

public enum CLIENT_ERROR
{
	C0100001,
}

public enum COMPARE_FUNC
{
	Less = 0,			// <
	Greater,			// >
	GreaterOrEqual,		// >=
	LessOrEqaul,		// <=
	Equal,				// ==
}

public enum COSTUME_SHOP_CATEGORY
{
	ALL,		// 리스트
	NEW,		// new
	SALE,		// 할인
	HAS,		// 우리가 가진 상품
	MAX,
};

/// <summary>
/// This delegate's signature is the contract every hit-by-prop handler must match; changing the
/// parameters breaks all subscribers.
/// </summary>
public delegate void CallbackOnHitByProp(string aniName, GameObject target);
public enum DAMAGE_TYPE
{
	Normal,				// 일반 데미지
	Dot,				// 도트데미지
	ReflectDamage,		// 반사 데미지
	PureDamage,			// 순수 데미지(데미지에 가드,분별,공방이 제외된 상태(회피제외))
};

public enum DIALOG_CHAR_POS
{
	LEFT = 0,
	RIGHT,
	LEFT_WINDOW,
	RIGHT_WINDOW,
	CENTER,		//< 가운데.
	/// <summary>
	/// SIZE is the count of positions (5) and belongs last.
	/// </summary>
	SIZE,
};
public enum DIALOG_POINT
{
	STAGE_START,					// 전투시작 시
	BOSS_START,						// 보스몹 등장시
	STAGE_CLEAR,					// 스테이지 클리어
	STAGE_OUT,						// 스테이지 나올때
	STAGE_ENTER,					// 스테이지 진입 시
}
public enum DIMENSION_SHIFTING_RESULT
{
	NONE = 0,		//< 없음
	FAILED,			//< 실패
	SUCCESS,		//< 성공
	HUGE_SUCCESS,	//< 대성공
};

public enum DIMENSION_SHIFTING_STATE
{
	NONE = 0,		//< 상태 없음 
	READY,			//< 준비중
	INPROGRESS,		//< 진행중
	REWARD,			//< 보상받으러가자.
	COMPLETE,		//< 완료
};
public enum DROPSTAGE_ITEMTYPE
{
	Normal,				// 일반 몬스터 
	Bonus,				// 보너스 몬스터
	IntrusionAlly,		// 난입 - 아군.
	IntrusionEnemy,		// 난입 - 적.
};

/// <summary>
/// DamageResult is a struct, so it is copied on assignment and return. A copy that is changed does
/// not update the original.
/// </summary>
public struct DamageResult
{
	public int damage;
	public bool ignoredByAttackType;
	public string log;
};

public enum DodgeIgnore
{
	NotUse,				//< 사용 안함.

	All,				//< 모든 유닛.
	Player,				//< 플레이어.
	Ally,				//< 아군.
	Enemy,				//< 적.

	All_Immune,			//< 모든 유닛 면역 
	Player_Immune,		//< 플레이어 면역.
	Ally_Immune,		//< 아군 면역.
	Enemy_Immune,		//< 적 면역.
};

public enum EFFECTSIGNAL_OPTION
{
	None = 0,
	Loop,	// 루프 타입
}

// 이펙트의 BASEY 값에 대한 enum
public enum EFFECT_BASEY
{
	Bottom = 0,										//!< 바닥 기준
	Center,											//!< 몸 중앙 기준
	Top												//!< 머리 위 기준
}

public enum EFFECT_PLAYTYPE
{
	All = 0,		//< 전체.
	Player,			//< 유저.
	Mob,			//< 몬스터.
	PlayerAndMob,	//< 유저 및 몬스터.
	ALL = All,
}

public enum EFFECT_TIER
{
	/// <summary>
	/// Normal is 0 so that data which stores a tier number can use 0 for "no tier". The tier values
	/// 101..103 and the appearance values 201..202 sit in separate hundreds.
	/// </summary>
	Normal = 0, //일반 js 에서는 Tier에 해당되는 번호를 Normal 에 사용하는 경우가 많기때문에 그걸 위해서 0 으로 추가
	Tier1 = 101,
	Tier2 = 102,
	Tier3 = 103,

	AppearanceTier2 = 201,
	AppearanceTier3 = 202,

	NORMAL = Normal,
};

public enum EVENTARENA_REWARD_RANK_TYPE
{
	Rank = 1, //올림픽 랭킹 보상
	WinCount = 2, //승수 기여도 보상
	Rate = 3, //승률 기여도 보상
};

public enum EVENT_REWARD
{
	Survivor = 1, 	// 살아남은 자
	Review = 2, 	// 심사평가
};

public enum EVENT_STAGEID : int
{
	/// <summary>
	/// These values are stage ids, so they must match the ids used by stage data.
	/// </summary>
	EXO = 90109,
	DANO = 90110,
};

public enum EVENT_STATE
{
	PREVIOUS = 0,		//이전주
	PROGRESS = 1,		//진행중
	WAIT = 2,			//보상대기
	FINISHED = 3,		//보상받음
	/// <summary>
	/// An event not started yet (PREVIOUS): it shows the time left until its start.
	/// </summary>
	READY = PREVIOUS,
};

// 로비 단계 전용 Executor
public enum EXECUTOR_PRIOR_LOBBY
{
	ATTENDANCEINFO					= 0,					// 달성보상 정보
	INFLUENCEWAR_RESULT_BASE		= 1,					// 영향력 대전 결과 보상
	INFLUENCEWAR_REWARD_BASE		= 10,					// 영향력 대전 보상
	INFLUENCEWAR					= 20,					// 영향력 대전
	EVENT_ARENA						= 21,					// 이벤트 아레나
	NEWS							= 22,					// 뉴스
	NOTICE_REFRESH					= 23,					// 알림 새로고침
	ALLIANCE						= 24,					// 동맹
	TEARM_HEROMAP_NEWBIE			= 40,					// 팀편성 영웅맵 초보안내 팝업
	TEARM_HEROMAP_SELECT			= 41,					// 자유권 획득한 경우 팝업
	TEARM_HEROMAP_EXPIRY			= 42,					// 기간만료
	DAILY_ATTAINMENT_REWARD			= 43,					// 일일 목표 누적 달성 보상
	RAID_ABILITY_REWARD				= 50,					// 레이드 축복능력 획득 결과창
	GUIDE_QUEST						= 51,					// 가이드 퀘스트
	NOTICE_BASE						= 60,					// 공지사항
	DIALOG							= 80,					// 대화창
	TUTORIAL						= 90,					// 튜토리얼 UI
	MISSION							= 91,					// 미션
	/// <summary>
	/// SINGLE is far above the other values and selects running only one executor.
	/// </summary>
	SINGLE							= 900,					// Executor를 한건만 실행.
}

// 스테이지 게임 준비 단계 전용 Executor
public enum EXECUTOR_PRIOR_STAGE_READY
{
	NONE							= 0,					// 없음
	DIALOG							= 1,					// 대화창					

	MISSION							= 10,					// 미션						
};

// 각 로비별 단계를 나누기 위해, Excute 들을 종류별로 구분.
public enum EXECUTOR_TYPE
{
	ALL								= 0,					// Executor를 모두 실행.
	SEQ								= 1,					// Executor를 1건씩 실행.
}

public enum ErrorCodeType
{
	BILLING = 0,
	PARSING = 1,
	SIGNIN = 2,
	GAMESERVER = 3,
	NETWORK = 4,
	EXCEPTION = 5
}

public enum ExceptionErrorCode
{
	PATCHLIST_PARSING = 1, // patchlist 파싱 실패
	PATCHLIST_ZERO = 2,	// versions 카운트 0
	SERVERINFO_PARSING = 3 // 서버 정보 파싱 실패
}

public enum FIRSTBUY_UNIFORM
{
	NONE = 0,				//복장 없음
	DISABLE,				//복장 사용 불가
	ENABLE,	     			//복장 사용 가능 ( 할인 버튼 X )
	ENABLE_NEEDCONFIRM,		//복장 사용 가능 ( 할인 버튼 O )
	ENABLE_CONFIRMED,		//복장 사용 가능 ( 할인 버튼 O - 버튼 클릭 완료 )
};

public enum FORCED_SOURCE
{
	Hitter,				// 공격자가 기준이 되는 것
	Projectile,			// 투사체가 기준이 되는 것
	HitterCollision,	// 공격자 충돌체의 위치가 기준이 되는 것
	ProjectileDirection,// 투사체 방향이 기준이 되는 것
	Target,				// 대상자가 기준이 되는 것
	HitterWhileDuration,// 공격자 기준 Duration 동안 ForceMove 상태인 것
};

//< 게임카메라 타입.
public enum GAMECAMERA_TYPE
{
	Normal = 0,			//< 노멀.
	PVP,				//< PVP.
	AIBattle,
	Tournament,
	/// <summary>
	/// The stage camera whose preset follows the control mode (touch or virtual pad); set on the
	/// camera prefab.
	/// </summary>
	X360,
};

public enum GIMMICK_PHASE_CONDITION
{
	BaseOnHitCount = 0,
	BaseOnHPRatio = 1,
};

public enum GIMMICK_PHASE_TYPE
{
	None = 0,
	Prefab,
	Animation,
};

public enum GOODS_TIPTYPE
{ 
	NONE		= 0,	// 팁 없음
	GOLD		= 1,	// 골드 판매
	ENERGY		= 2,	// 에너지 판매
	CASH		= 3,	// 캐시 판매
	/// <summary>
	/// ITEM is set to 100, apart from the currency tips 1..3.
	/// </summary>
	ITEM		= 100,	// 아이템 판매
}

public enum GRAPHICS_QUALITY
{
	/// <summary>
	/// Undefined is -1 so that 0 can stay a real quality (High). The numbers do not follow quality
	/// order, because Best is 3.
	/// </summary>
	Undefined = -1,
	High = 0,
	Middle = 1,
	Low = 2,
	Best = 3
}

public enum GUIDE_QUEST_TYPE
{
	NONE,			//< 정의되지 않은 타입
	HERO,			//< 영웅
	GROW,			//< 육성
};

public enum HEROINFO_PANEL
{
	None,			//< 없음.
	Info,			//< 기본.
	Evolution,		//< 진화.
	Skill,			//< 스킬.
	ISO8,			//< 마신.
	Awakening,		//< 각성
};

public enum HERO_FILTER
{
	ALL,
	CLASS_UNIVERSE,
	CLASS_BLAST,
	CLASS_SPEED,
	CLASS_COMBAT,
	NOTOWN,
	OWN,
};

public enum HERO_SORT
{
	Desc,
	Asc,
	UnUsed,
};

public enum HERO_SWITCH
{
	ByClick,					//< 클릭 교체.
	ByDead,						//< 죽어서 교체.
	ByTransformationBegin,		//< 변신 교체.
	ByTransformationEnd,		//< 변신 끝 교체.
	BySwap,						//< 스왑 시스템
	/// <summary>
	/// The user's own tag (a click); tag-maintained projectiles react to it.
	/// </summary>
	ByUser = ByClick,
	ByManual = ByClick,
};

//< 공격 타입입니다. 그에 따른 경직, fx 이펙트 등등을 나누는 값입니다.
public enum HITTYPE
{
	Weak,				//< 약.

	Normal,				//< 노멀.

	KnockBack,			//< 날아감.

	ForcedWeak,			//< 피격 경직만큼만 설정하는 타입.
	ForceMoveTo,		//< 지속적인 넉백.
	ForceMoveToCurrentPos,	//< 현재 좌표로 되돌림.
	KnockBackJump,
	AirCombo,			//< 에어 콤보.
	/// <summary>
	/// A hit that missed: it does no hit reaction, and in PvP it does not count as a hit.
	/// </summary>
	Miss,
}

public enum HUD_TYPE
{
	Dodge,				//< 회피
	DODGE = Dodge,
};

public enum HeroCostumeSortList
{
	All,				// 리스트
	Available,			// 착용 가능
	UnAvailable,		// 착용 불가
	Sale,				// 할인
};
