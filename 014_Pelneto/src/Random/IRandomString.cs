namespace Pelneto.Random
{
  public interface IRandomString
  {
    string Generate(int length, string allowedChars);
    string Generate(int length);
  }
}
