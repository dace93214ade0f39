public enum HERO_CLASS
{
	// SceneHeroBook: tabs 0..4 with AllKind 4; paging wraps Universe -> Combat
	Combat = 0,
	// SelectHeroGradePopup: the Combat filter keeps class All
	All = Combat,
	Speed = 1,
	Blast = 2,
	Universe = 3,
	AllKind = 4,
	MAX = 5,
}
