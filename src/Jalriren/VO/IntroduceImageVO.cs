/*
 * Pairs an integer image type with an image path.
 */
namespace Jalriren.VO {
  public class IntroduceImageVO {
    public int type;
    public string path;
  }
}
