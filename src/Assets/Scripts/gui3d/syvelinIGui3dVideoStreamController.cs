/// <summary>
/// Video widget: Start stops any running poll and starts polling url again, or leaves polling
/// stopped if url is empty.
/// </summary>
public interface syvelinIGui3dVideoStreamController : syvelinIGui3dBaseController
{
	string url { get; set; }
	string format { get; set; }
	syvelinVideoStreamOnFirstFrameCallback onFirstFrameCallback { get; set; }

	void Start();
}
