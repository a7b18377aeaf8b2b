/*
 * Put adds an item and Take hands one back; the order is left to implementations.
 */
namespace QUADATO.Harness.MathLib.Graph.Algorithms
{
    public interface IOpenList<T> 
    {
        void Put(T item);
        T Take();
    }
}
