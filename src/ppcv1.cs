/*
 * Holds plain public fields with no behaviour; iid starts as a zero-filled array of four elements.
 */
using System;
using UnityEngine;
using TORRALOR;

public class ppcv1
{
	public int cid;
	public Int16 lev;
	public Int16 ect;
	public byte stt;

	public int iect;
	public int ssq;
	public int cst;

	public int[] iid = new int[4];
};
