/// <summary>
/// 协程的返回值
/// </summary>
public class CoroutineParam
{
    public object ret_obj;
}
