using UnityEngine;

public interface syvelinIGui3dChartController : syvelinIGui3dBaseController
{
	syvelinIGui3dMeshChart meshChart { get; }

	void BuildFromJsonData(string strJsonData);
}
