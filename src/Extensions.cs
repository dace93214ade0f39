/*
 * Adds extension methods to Unity, NGUI-style UI, collection, reflection, process and
 * StringBuilder types, so callers can write terse calls such as transform.SetPositionX(5). Most
 * methods are independent one-step helpers that replace one component of a copied struct and
 * assign it back, or walk a transform hierarchy. A few call each other: SetEnable routes to Enable
 * or Disable, the List overload of Select forwards to the array overload, IsFindInParents wraps
 * FindInParents, and the MonoBehaviour SetActiveParent forwards to the GameObject version. No
 * state is kept between calls.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public static class Extensions
{
    public static void SetPositionX(this Transform t, float newX)
    {
        // Vector3 is a struct, so a single axis of position cannot be assigned in place; a new
        // vector is built from the current values with one axis replaced.
        t.position = new Vector3(newX, t.position.y, t.position.z);
    }

    public static void SetPositionY(this Transform t, float newY)
    {
        t.position = new Vector3(t.position.x, newY, t.position.z);
    }

    public static void SetPositionZ(this Transform t, float newZ)
    {
        t.position = new Vector3(t.position.x, t.position.y, newZ);
    }

    /// <summary>
    /// Two-argument form sets only X and Y of the local position and keeps the current Z.
    /// </summary>
    public static void SetLocalPosition(this Transform t, float newX, float newY)
    {
        t.localPosition = new Vector3(newX, newY, t.localPosition.z);
    }
    public static void SetLocalPosition(this Transform t, float newX, float newY, float newZ)
    {
        t.localPosition = new Vector3(newX, newY, newZ);
    }

    public static void SetLocalPositionX	(this Transform t, float newX)
    {
        t.localPosition = new Vector3(newX, t.localPosition.y, t.localPosition.z);
    }

    public static void SetLocalPositionY(this Transform t, float newY)
    {
        t.localPosition = new Vector3(t.localPosition.x, newY, t.localPosition.z);
    }

    public static void SetLocalPositionZ(this Transform t, float newZ)
    {
        t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, newZ);
    }

    /// <summary>
    /// Only X and Y change; the current Z scale is kept.
    /// </summary>
    public static void SetLocalScale(this Transform t, float x, float y )
    {
        t.localScale = new Vector3( x, y, t.localScale.z);
    }

    public static void SetLocalScaleX(this Transform t, float x)
    {
        t.localScale = new Vector3(x, t.localScale.y, t.localScale.z);
    }

    public static void SetLocalScaleY(this Transform t, float y)
    {
        t.localScale = new Vector3(t.localScale.x, y, t.localScale.z);
    }
	
	public static void SetLocalScale(this Transform t, float x, float y, float z)
    {
        t.localScale = new Vector3(x, y, z);
    }

	public static float GetPositionX(this Transform t)
	{
        return t.position.x;
	}

	public static float GetPositionY(this Transform t)
	{
        return t.position.y;
	}
	
	public static float GetPositionZ(this Transform t)
	{
        return t.position.z;
	}
	
    public static bool HasRigidbody( this GameObject gobj )
    {
        return gobj.rigidbody != null;
    }

    public static bool HasAnimation( this GameObject gobj )
    {
        return gobj.animation != null;
    }

    public static void SetSpeed( this Animation anim, float newSpeed )
    {
        // Sets speed on the animation state named after the default clip, so the Animation must
        // have a clip assigned; other states keep their speed.
        anim[anim.clip.name].speed = newSpeed;
    }
	
	
	public static void SetSize(this BoxCollider2D b, float x, float y)
	{
		b.size = new Vector2( x , y );
	}
	
	public static void SetSizeX(this BoxCollider2D b, float x)
	{
		b.size = new Vector2( x, b.size.y );
	}
	
	public static void SetSizeY(this BoxCollider2D b, float y)
	{
		b.size = new Vector2( b.size.x, y );
	}

    public static void SetCenterY(this BoxCollider2D b, float y)
    {
        // Moves only the vertical offset of the collider centre; the X offset is kept.
        b.center = new Vector2(b.center.x, y);
    }

    public static void SetTransform(this GameObject o, Transform parent, Vector3 pos, Quaternion rot, Vector3 scale)
    {
        Transform obj = o.transform;
        // The parent is assigned before the local values, so the position, rotation and scale that
        // follow are relative to the new parent and replace whatever local values the reparenting
        // produced.
        obj.parent = parent;
        obj.localPosition = pos;
        obj.localRotation = rot;
        obj.localScale = scale;
    }


    /****************지역화(다국어) 관련 함수*******************/
    /// <summary>
    /// float 형식을 소숫점 한 째 자리 까지만 문자열로 출력
    /// </summary>
    public static string ToStringPointN1(this float v, bool forceN1)
    {
        // Prints a whole number when v is within a small relative tolerance of its rounded value.
        // For example, 3.0 gives i=3 and diff 0, which passes the check and returns "3", or "3.0"
        // with forceN1. For 2.5 the diff is 0.5, so "2.5" is returned.
        int i = CommonUtil.RoundToInt(v);
        float diff = Mathf.Abs(v - i);
        bool isInt = (diff <= (v * 0.0001f));
        if (isInt && !forceN1)
        {
            return i.ToString();
        }
        else
        {
            // N1 formatting uses the current culture and one decimal place; the decimal separator
            // is then rewritten by the localization module.
            string value = v.ToString("N1");
            value = LocalizationModule.ReplaceDemicalPointSymbol(ref value);
            return value;
        }
    }
    /// <summary>
    /// 좌측부터 CSV 형식으로 1자리 씩, 자릿수가 큰게 우측으로
    /// 예 : 123 -> "3,2,1"
    /// </summary>
    public static string ToCSVPerDigit(this float v)
    {
        StringBuilder tmpStr = new StringBuilder();// : "3,2,1"를 받아 그대로 출력하려고
        
        // Peels digits from least significant upward. For 123: digit 123 appends 3, then 12
        // appends 2, then 1 appends 1, giving "3,2,1". The fraction is dropped by the int cast,
        // and 0 or negative input never enters the loop, so the result is empty.
        for (int digit = (int)v; digit > 0; digit = digit / 10)
        {
            if (tmpStr.Length > 0) tmpStr.Append(",");

            tmpStr.Append(digit % 10);
        }
        
        return tmpStr.ToString();

    }

    /*****************파티클 관련 함수*********************/
    public static void SetActiveParent(this MonoBehaviour o, bool active)
    {
        SetActiveParent(o.gameObject, active);
    }
    public static void SetActiveParent(this GameObject o, bool active)
    {
        if (o == null) return;
        // Activates or deactivates the direct parent's GameObject, not the object itself.
        o.transform.parent.transform.gameObject.SetActive(active);
    }

    /*****************NcEffectBehaviour 관련 함수*********************/
    public static void ResetNcEffectBehaviour(this GameObject o)
    {
        if (o == null) return;

        // An object that is already active is first turned off, so the recursive activation that
        // follows always re-enables it from an inactive state.
        if (o.activeSelf) { o.SetActive(false); }
        NgObject.SetActiveRecursively(o, true);

        // Passing true includes inactive descendants, so every NcEffectBehaviour under the object
        // is reset, not only the active ones.
        NcEffectBehaviour[] effect = o.GetComponentsInChildren<NcEffectBehaviour>(true);
        for (int i = 0, end = effect.Length; i < end; ++i)
            effect[i].Reset();
    }
    public static void ResetNcEffectBehaviorBySelf(this GameObject o)
    {
        if (o == null) return;

        if (o.activeSelf) { o.SetActive(false); }
        NgObject.SetActiveRecursively(o, true);

        // Unlike the method above, this one looks only at components on the object itself and
        // resets only the enabled ones.
        NcEffectBehaviour[] effect = o.GetComponents<NcEffectBehaviour>();
        for (int i = 0, end = effect.Length; i < end; ++i)
        {
            if (effect[i].enabled)
                effect[i].Reset();
        }
    }

    public static void CancelNcEffectBehaviourAutoDestruct(this GameObject o)
    {
        if (o == null) return;

        // Auto-destruct is cancelled on every effect and trail renderer in the hierarchy, inactive
        // ones included, so the object stays alive when its effects end.
        NcEffectBehaviour[] effect = o.GetComponentsInChildren<NcEffectBehaviour>(true);
        int end = effect.Length;
        for (int i = 0; i < end; ++i)
            effect[i].CancelAutoDestruct();

        TrailRenderer[] trail = o.GetComponentsInChildren<TrailRenderer>(true);
        end = trail.Length;
        for (int i = 0; i < end; ++i)
            trail[i].autodestruct = false;
    }

    public static void CancelNcEffectBehaviourAutoDestructSelf(this GameObject o)
    {
        if (o == null) return;

        // Same as the method above but limited to components on this object; children keep their
        // own auto-destruct settings.
        NcEffectBehaviour[] effect = o.GetComponents<NcEffectBehaviour>();
        int end = effect.Length;
        for (int i = 0; i < end; ++i)
            effect[i].CancelAutoDestruct();

        TrailRenderer[] trail = o.GetComponents<TrailRenderer>();
        end = trail.Length;
        for (int i = 0; i < end; ++i)
            trail[i].autodestruct = false;
    }

    //pooling 된 오브젝트 자식들중 최초 1회 비활성화.. 이팩트에 사용됨
    public static void DisableAllChild(this GameObject o)
    {
        if (o == null) return;
        // Only direct children are deactivated; their own children keep their activeSelf flags.
        int count = o.transform.childCount;
        for (int index = 0; index < count; ++index)
        {
            GameObject child_obj = o.transform.GetChild(index).gameObject;
            child_obj.SetActive(false);
        }
    }

    //pooling 된 오브젝트 자식들중 비활성화 된 오브젝트 리턴
    public static GameObject GetDisabledChild(this GameObject o)
    {
        if (o == null) return null;
        int count = o.transform.childCount;
        for (int index = 0; index < count; ++index)
        {
            GameObject child_obj = o.transform.GetChild(index).gameObject;
            // Returns the first direct child, in sibling order, that is switched off itself. A
            // child that is active but under an inactive parent still counts as active here.
            if (child_obj.activeSelf == false)
            {
                return child_obj;
            }
        }
        return null;
    }

    public static void Shuffle<T>(this IList<T> list)
    {
        int n = list.Count;
        // Fisher–Yates shuffle from the end. Random.Range with ints excludes the upper bound, so k
        // falls in 0..n. For three items, n=2 swaps slot 2 with one of slots 0–2, then n=1 swaps
        // slot 1 with slot 0 or 1, and the loop stops.
        while (n > 1)
        {
            n--;
            int k = UnityEngine.Random.Range(0, n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
    public static void Shuffle<T>(this BetterList<T> list)
    {
        // Uses size rather than the backing buffer length, so only the used entries are shuffled.
        int n = list.size;
        while (n > 1)
        {
            n--;
            int k = UnityEngine.Random.Range(0, n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    public static Transform FindByContanName(this Transform o, string name)
    {
        if (o == null) return null;

        // Depth-first search, with the node checked before its children. The node name is
        // lowercased, but the search string is used as passed.
        if (o.name.ToLower().Contains(name))
        {
            return o;
        }

        int count = o.childCount;
        for (int index = 0; index < count; ++index)
        {
            Transform child = o.transform.GetChild(index);

            Transform finded = child.FindByContanName(name);
            if (finded != null) return finded;
        }

        return null;
    }

    public static void SetText(this UILabel o, string text)
    {
        if (o == null) return;

        if (string.IsNullOrEmpty(text))
        {
            // Empty or null text hides the label and leaves its previous text unchanged; any other
            // text shows the label and sets it.
            o.gameObject.SetActive(false);
        }
        else
        {
            o.gameObject.SetActive(true);
            o.text = text;
        }
    }

    //유효성 여부를 판단하는 함수.. 기존 inspector 상에 보이는 size 가지고 판단하기엔 null 인 것들이있어서 어려움..
    public static bool Invalid<T>(this IList<T> list, int i)
    {
        // True means the index is unusable, either negative or at or past Count, and an error
        // popup is logged in that case. The Valid overloads below test the same range without
        // logging.
        bool invalid = list.Count <= i || i < 0;
        if (invalid)
        {
            Debug.LogErrorPopup(string.Format("list Invalid index : {0} size : {1}", i, list.Count));
        }

        return invalid;
    }
    public static bool Invalid<T>(this T[] arr, int i)
    {
        bool invalid = arr.Length <= i || i < 0;
        if (invalid)
        {
            Debug.LogErrorPopup(string.Format("arrary Invalid index : {0} size : {1}", i, arr.Length));
        }

        return invalid;
    }

    public static bool Valid<T>(this IList<T> list)
    {
        // Null-safe: a null or empty list is treated as not valid.
        return list != null && list.Count > 0;
    }
    public static bool Valid<T>(this IList<T> list, int i)
    {
        bool valid = list.Count > i && i >= 0;
        return valid;
    }
    public static bool Valid<T>(this T[] arr, int i)
    {
        bool valid = arr.Length > i && i >= 0;
        return valid;
    }

    public static void PlayAnimationAll(this GameObject o)
    {
        // Includes inactive children and the object itself.
        Animation[] anims = o.GetComponentsInChildren<Animation>(true);
        for (int i = 0, size = anims.Length; i < size; ++i)
        {
            anims[i].Play();
        }
    }

    public static void StopAnimationAll(this GameObject o)
    {
        Animation[] anims = o.GetComponentsInChildren<Animation>(true);
        for (int i = 0, size = anims.Length; i < size; ++i)
        {
            anims[i].Stop();
        }
    }

    public static void DestroyAllChildren(this Transform tm)
    {
        if (tm == null) return;

        while (tm.childCount > 0)
        {
            Transform child = tm.GetChild(0);
            // Detaching first drops childCount at once, so repeatedly taking child 0 empties the
            // list and the loop ends.
            child.parent = null;
            GameObject.DestroyImmediate(child.gameObject);
        }
    }

    public static bool AND(this int o, int v)
    {
        // True only when every bit set in v is also set in o. For o=6 and v=2, 6&2 is 2, so true;
        // for v=5, 6&5 is 4, so false. A v of 0 always returns true.
        return (o & v) == v;
    }

    public static void Enable(this UIButton o)
    {
        o.enabled = true;
    }

    public static void Disable(this UIButton o)
    {
        o.enabled = false;
        // Besides disabling input, forces the button's visual state to Disabled right away.
        o.SetState(UIButtonColor.State.Disabled, true);
    }

    public static void SetEnable(this UIButton o, bool enable)
    {
        if (enable)
            o.Enable();
        else
            o.Disable();
    }

    public static void Select(this UIToggle[] o, int idx)
    {
        for (int i = 0, size = o.Length; i < size; ++i)
        {
            // Exactly the toggle at idx is set on and every other toggle is set off; an idx
            // outside the range turns them all off.
            o[i].value = (idx == i);

            if (idx != i) o[i].SetState(false);
        }
    }
    public static void Select(this List<UIToggle> o, int idx)
    {
        o.ToArray().Select(idx);
    }

    public static long GetValueLong(this Hashtable tbl, string key)
    {
        // A missing key returns long.MaxValue as a marker value. A stored value must be a boxed
        // long, because unboxing a boxed int through a long cast throws.
        if (tbl[key] == null) return long.MaxValue;

        return (long)tbl[key];
    }

    public static int GetValueInt(this Hashtable tbl, string key)
    {
        // A missing key returns int.MaxValue; the stored value must be a boxed int for the cast to
        // succeed.
        if (tbl[key] == null) return int.MaxValue;

        return (int)tbl[key];
    }

    public static string GetValue(this Hashtable tbl, string key)
    {
        if (tbl[key] == null) return null;

        return tbl[key].ToString();
    }
    public static void SetButtonText(this UIButton btn, string text)
    {
        UILabel[] lables = btn.gameObject.GetComponentsInChildren<UILabel>(true);
        // Only the first label returned is changed, and inactive labels are included in the
        // search.
        if (lables != null && lables.Length > 0) { lables[0].text = text; ;}
    }
    public static void WaitForExit(this System.Diagnostics.Process p, string logFilename)
    {
        StringBuilder sb = new StringBuilder();
        // Standard output must be redirected for StandardOutput to be readable. Output is
        // collected until exit, then read once more after exit, and the file is written only if
        // something was captured.
        while (!p.HasExited)
        {
            sb.Append(p.StandardOutput.ReadToEnd());
        }
        sb.Append(p.StandardOutput.ReadToEnd());
        if (sb.Length > 0)
        {
            System.IO.File.WriteAllText(logFilename, sb.ToString());
        }
    }


    public static void WaitForExitWithLog(this System.Diagnostics.Process p)
    {
        StringBuilder sb = new StringBuilder();
        while (!p.HasExited)
        {
            sb.Append(p.StandardOutput.ReadToEnd());
        }
        sb.Append(p.StandardOutput.ReadToEnd());
        if (sb.Length > 0)
        {
            // Captured output goes to the Unity console in a single log entry, and only when it is
            // not empty.
            UnityEngine.Debug.Log(sb.ToString());
        }
    }

    public static StringBuilder AppendLine(this StringBuilder sb, int depth, string value)
    {
        // Prefixes depth tab characters before the value; zero or negative depth adds none.
        for (int i = 0; i < depth; i++)
            sb.Append('\t');
        return sb.AppendLine(value);
    }

    public static StringBuilder Append(this StringBuilder sb, int depth, string value)
    {
        for (int i = 0; i < depth; i++)
            sb.Append('\t');
        return sb.Append(value);
    }

    public static StringBuilder AppendLine(this StringBuilder sb, int depth, char value)
    {
        for (int i = 0; i < depth; i++)
            sb.Append('\t');

        sb.Append(value);

        // This char overload ends with '\n', while the string overload uses
        // StringBuilder.AppendLine and its platform newline.
        return sb.Append('\n');
    }

    public static StringBuilder Append(this StringBuilder sb, int depth, char value)
    {
        for (int i = 0; i < depth; i++)
            sb.Append('\t');

        return sb.Append(value);
    }
    public static StringBuilder AppendFormat(this StringBuilder sb, int depth, string format, object arg0, object arg1)
    {
        for (int i = 0; i < depth; i++)
            sb.Append('\t');
        return sb.AppendFormat(format, arg0, arg1);
    }

    public static StringBuilder AppendFormat(this StringBuilder sb, int depth, string format, object arg0)
    {
        for (int i = 0; i < depth; i++)
            sb.Append('\t');
        return sb.AppendFormat(format, arg0);
    }

    public static GameObject FindGameObjectWithName(this GameObject obj, string name)
    {
        if (obj == null) return null;

        if (obj.name.Equals(name))
        {
            return obj;
        }

        int count = obj.transform.childCount;
        for (int index = 0; index < count; ++index)
        {
            GameObject go = FindGameObjectWithName(obj.transform.GetChild(index).gameObject, name);
            if (go != null) return go;
        }

        return null;
    }

    // FieldInfo, PropertyInfo 등 MemberInfo 추상 클래스로 부터 상속 받는 상속자들에 대한 Extend Method
    public static void SetMemberValue(this System.Reflection.MemberInfo member, object target, object value)
    {
        // Only fields and properties are supported; any other member kind throws
        // ArgumentException. Properties are set with null index arguments, so indexers are not
        // handled.
        switch (member.MemberType)
        {
            case System.Reflection.MemberTypes.Field:
                ((System.Reflection.FieldInfo)member).SetValue(target, value);
                break;
            case System.Reflection.MemberTypes.Property:
                ((System.Reflection.PropertyInfo)member).SetValue(target, value, null);
                break;
            default:
                throw new ArgumentException("MemberInfo must be if type FieldInfo or PropertyInfo", "member");
        }
    }

    /// <summary>
    /// Returns the boxed value of the field or non-indexed property on target.
    /// </summary>
    public static object GetMemberValue(this System.Reflection.MemberInfo member, object target)
    {
        switch (member.MemberType)
        {
            case System.Reflection.MemberTypes.Field:
                return ((System.Reflection.FieldInfo)member).GetValue(target);
            case System.Reflection.MemberTypes.Property:
                return ((System.Reflection.PropertyInfo)member).GetValue(target, null);
            default:
                throw new ArgumentException("MemberInfo must be if type FieldInfo or PropertyInfo", "member");
        }
    }

    public static System.Type GetMemberType(this System.Reflection.MemberInfo member)
    {
        switch (member.MemberType)
        {
            case System.Reflection.MemberTypes.Field:
                return ((System.Reflection.FieldInfo)member).FieldType;
            case System.Reflection.MemberTypes.Property:
                return ((System.Reflection.PropertyInfo)member).PropertyType;
            default:
                throw new ArgumentException("MemberInfo must be if type FieldInfo or PropertyInfo", "member");
        }
    }

    /// <summary>
    /// Returns true only for readonly fields; properties and other member kinds always return
    /// false.
    /// </summary>
    public static bool IsMemberInitOnly(this System.Reflection.MemberInfo member)
    {
        switch (member.MemberType)
        {
            case System.Reflection.MemberTypes.Field:
                return ((System.Reflection.FieldInfo)member).IsInitOnly;
            default:
                return false;
        }
    }

    public static Transform FindInParents(this Transform trans , string name)
    {
        // Compares names case-insensitively, starting with the transform itself and then walking
        // up through its parents. Transform's implicit bool conversion ends the loop at the root.
        if (string.Compare(trans.name, name, true) == 0)
        {
            return trans;
        }

        for (Transform t = trans.parent; t; t = t.parent)
        {
            if (string.Compare(t.name, name, true) == 0)
            {
                return t;
            }
        }

        return null;
    }

    public static bool IsFindInParents(this Transform trans, string name)
    {
        return (trans.FindInParents(name) != null);
    }
}
