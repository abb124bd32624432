namespace FallDownGameAPI
{    
  public class NumberItem
  {
      public int numbers;
      public int id;
    
      public NumberItem(int num,int id)
      {
          numbers = num;
          this.id = id;
      }

  }
}
