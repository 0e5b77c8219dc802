/*
 * One row of the random-mode stage table: an id, then a count, height and angle range for start,
 * easy, middle and hard platforms, read as seventeen columns in field order.
 */
using UnityEngine;

/// <summary>
/// 关卡配置表类（随机关卡模式）
/// </summary>
public class Stage
{
	// id
	public int id; 

	// 开始平台数量
	public int startCount;  
	// 开始平台高度
	public float startHeight;
	// 开始平台角度
	public float startAngleMin;
	public float startAngleMax;

	// 简单平台数量
	public int easyCount; 
	// 简单平台高度
	public float easyHeight; 
	// 简单平台角度
	public float easyAngleMin;
	public float easyAngleMax;

	// 中等平台数量
	public int middleCount;
	// 中等平台高度
	public float middleHeight;
	// 中等平台角度
	public float middleAngleMin; 
	public float middleAngleMax;

	// 困难平台数量
	public int hardCount;  
	// 困难平台高度
	public float hardHeight; 
	// 困难平台角度
	public float hardAngleMin;
	public float hardAngleMax;
}
