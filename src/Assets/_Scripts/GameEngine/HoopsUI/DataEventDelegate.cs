/// <summary>
/// An NGUI EventDelegate that carries one value: executing it calls target.methodName(passedData).
/// </summary>
public class DataEventDelegate : EventDelegate
{
	public object passedData { get; set; }

	public override bool Execute()
	{
		return Invoke(passedData);
	}
}
