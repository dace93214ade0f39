/// <summary>
/// A hero grade (1..Global.constant.MaxGrade) named by letter.
/// </summary>
public enum GRADE
{
	S = 4,
}
