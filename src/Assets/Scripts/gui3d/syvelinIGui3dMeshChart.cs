/*
 * Chart mesh whose eType chooses its kind. Setters supply data as a line, mixed line, area line or
 * columns, or bar by bar through SetBars and the two property setters; Clear and Update complete
 * the set.
 */
using UnityEngine;

public interface syvelinIGui3dMeshChart
{
	EChartType eType { get; set; }

	void SetLine(Vector3[] positions, Color[] colors);
	void SetMixedLine(Vector3[] positions, Color[] colors);
	void SetAreaLine(Vector3[] positions, Color color);
	void SetColumn(int barsCount, int[] barsSteps, float[] spacesBetweenBars, float[] widthBars, float[] barsStepsHeight, Color[] barsStepsColors);
	void SetBars(int nBars);
	void SetBarProperties(int idBar, float width, float space, int steps);
	void SetBarStepProperties(int idBar, int idStep, float height, Color color);
	void Clear();
	void Update();
}
