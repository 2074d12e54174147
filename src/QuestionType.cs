/// <summary>
/// Integer codes for question kinds 0 through 8, held as mutable static fields; they match the
/// first nine values of the nested Question.QuestionType enum.
/// </summary>
public class QuestionType
{
    public static int NORMAL = 0;
    public static int ASK_RATE_APP = 1;
    public static int ASK_AD_NORMAL = 2;
    public static int ASK_AD_VIDEO = 3;
    public static int ASK_GOTO_SHOP = 4;
    public static int ASK_WRITE_QUESTION = 5;
    public static int ASK_DISCOUNT_SHOP = 6;
    public static int ASK_INVITE_FRIEND = 7;
    public static int ASK_SUPPORT_US_BY_BUYING_COIN_PACK = 8;

}
