/*
 * Pairs an OperationType with an integer id; both fields stay public and writable after
 * construction.
 */
namespace FallDownGameAPI
{
    public class OperationItem 
    {
        public OperationType operationType;
        
        public int id;
        
        public OperationItem(OperationType op,int id)
        {
            operationType = op;

            this.id = id;
        }
    }
}
