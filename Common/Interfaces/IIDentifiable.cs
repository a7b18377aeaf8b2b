namespace QUADATO.Harness.Common.Interfaces
{
    public interface IIDentifiable
    {
        string ID { get; }
    }
}
