/*
 * Pairs an integer number with an integer id in public fields.
 */
namespace FallDownGameAPI
{    
  public class NumberItem
  {
      public int number;
      public int id;
    
      public NumberItem(int num,int id)
      {
          number = num;
          this.id = id;
      }

  }
}
