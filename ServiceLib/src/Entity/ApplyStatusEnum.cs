/*
 * Defines three status values, numbered 1 to 3, with no zero member.
 */
namespace ServiceLib.Entity
{
    public enum ApplyStatusEnum
    {
        待提交 =1,
        已提交 =2,
        已完成 =3

    } 
}
