/*
 * Reads and changes satellite card rows in Satellite_CardInfo by building T-SQL batches as text
 * and running them through the inherited DataSource. Add, Edit, Status and Move each run their
 * statements between Begin Transaction and Commit Transaction. Each of them also writes a
 * Satellite_CardChangeDetail row with the card ID, a subject code, the old and new status, a label
 * and the operator. The current user ID comes from the web session, so every method except
 * IsExists needs a live HttpContext with UserID set.
 */
using System;
using System.Text;
using System.Data;
using System.Collections;
using System.Data.SqlClient;
using BelleRia;
using BelleRia.Base;
using System.Web;

namespace WyglClass.Satellite
{
    public class CardInfo:BusinessBase
    {
        public CardInfo() : base("Satellite_CardInfo")
        { 
        }

        public DataTable Query(string Condition)
        {
            // The house filter keeps a card when its house's ancestor path plus its own ID and '|'
            // begins with the same string built for a house assigned to the user in
            // CRM_OperatorHouse. This admits the assigned house itself and every house whose path
            // extends it. Only sales with TenementStatus=1 supply a customer. A customer with
            // several IndividualInfo rows repeats the card row once per match.
            string sql = "Declare @UserID bigint \n Set @UserID=" + HttpContext.Current.Session["UserID"].ToString() + " \n"
                + "Select A.*,H.HouseName ,C.CustomerName,I.HomePhone,I.MobilePhone, \n"
                + "P0.ParamValueName As NetworkTypeName,P1.ParamValueName As CardStatusName\n"
                + "From Satellite_CardInfo A \n"
                + "Left Join System_ParamValue P0 On P0.ParamTypeID='30270001' And A.NetworkType=P0.ParamValueID \n"
                + "Left Join System_ParamValue P1 On P1.ParamTypeID='30270002' And A.CardStatus=P1.ParamValueID \n"
                + "Left Join Crm_HouseInfo H On A.HouseID=H.ID \n"
                + "Left Join Wygl_Tenement_Sales S On H.ID=S.HouseID And S.TenementStatus=1 \n"
                + "Left Join Wygl_Tenement_CustomerInfo C On S.CustomerID=C.ID \n"
                + "Left Join (Select CustomerID,HomePhone,MobilePhone,(IsNull(HomePhone,'')+'/'+IsNull(MobilePhone,'')) As Phone From Wygl_Tenement_IndividualInfo) I On C.ID=I.CustomerID \n"
                + "Where 1=1 \n"
                + "And A.HouseID in (\n"
                + "		Select x.ID From CRM_HouseInfo X \n"
                + "				Left join CRM_OperatorHouse y on x.AncestorID+Convert(varchar(20),X.ID)+'|' like  y.AncestorID+Convert(varchar(20),y.HouseID)+'|%' \n"
                + "				 Where  y.OperatorCode=Convert(varchar(20),@UserID)\n"
                + "	)\n";
            // Condition is appended after the house filter, so it must begin with its own
            // connector such as " And ...". Null adds nothing.
            if(Condition!=null)
            {
                sql+=Condition;
            }
            sql+= " Order By A.ID Desc \n";
            DataTable dt=new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }

        //检查卡号 是否存在
        public bool IsExists(string CardID,long ID)
        {
            // Where 1=1 lets both optional filters start with And. With CardID null and ID 0
            // nothing is filtered, so any non-empty table yields true. A positive ID excludes that
            // record, so a card being edited does not count against itself.
            string sql = "Select A.ID from  Satellite_CardInfo A Where 1=1\n";
            if(CardID!=null)
            {
                sql = sql + " And A.CardID='" + PublicFuction.CStrToSqlStr(CardID) + "' ";
            }
            if(ID>0)
            {
                sql = sql + " And A.ID Not IN(" + ID.ToString() + ") ";
            }
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if(dt.Rows.Count>0)return true;
            else return false;
        }

        public ReturnCode Add(Hashtable ht, out Hashtable outht)
        {
            outht = new Hashtable();
            ReturnCode rc = new ReturnCode();

            StringBuilder sb_Column = new StringBuilder();
            StringBuilder sb_Value = new StringBuilder();
            StringBuilder sb_SQL = new StringBuilder();
            sb_SQL.Append("Begin Transaction \n Declare @ID bigint \n" + "Insert Into Satellite_CardInfo\n(");
            // Hashtable.Add throws if the caller already put OperatorUserID in ht. The caller's
            // table is changed in place.
            ht.Add("OperatorUserID", HttpContext.Current.Session["UserID"].ToString());
            IDictionaryEnumerator IDE = ht.GetEnumerator();
            while (IDE.MoveNext())
            {
                // Each key becomes a bracketed column and each value a quoted string, with an
                // empty string turned into NULL. The Values list is built in the same enumeration
                // order as the column list, so the two stay aligned. A null value would throw at
                // ToString.
                sb_Column.Append("[" + PublicFuction.CStrToSqlStr(IDE.Key.ToString()).Replace("]", "]]") + "],");
                if (!IDE.Value.ToString().Equals(""))
                {
                    sb_Value.Append("'" + PublicFuction.CStrToSqlStr(IDE.Value.ToString()) + "',");
                }
                else
                {
                    sb_Value.Append("NULL,");
                }
            }
            if (!sb_Column.ToString().Equals(""))
            {
                // Substring drops the trailing comma from both lists. Because OperatorUserID is
                // always present, the lists are never empty at this point.
                sb_SQL.Append(sb_Column.ToString().Substring(0, sb_Column.ToString().Length - 1) + "\n)Values(\n" + sb_Value.ToString().Substring(0, sb_Value.ToString().Length - 1) + ")\n");
            }
            // SCOPE_IDENTITY gives the ID just inserted in this batch. "Select @ID" returns it as
            // the result set read into dt_result. The detail row copies the inserted CardStatus as
            // both old and new status.
            sb_SQL.Append("Select @ID=SCOPE_IDENTITY() \nSelect @ID \nInsert Into Satellite_CardChangeDetail(CardID,SubjectCode,OrgCardStatus,NewCardStatus,ChangeContent,OperatorUserID,Remark) \n Select ID,'302701',CardStatus,CardStatus,'新增',OperatorUserID,'新增' From Satellite_CardInfo Where ID=@ID\nCommit Transaction");

            DataTable dt_result = new DataTable();
            rc = DataSource.Query(sb_SQL.ToString(), null, dt_result);
            // If the batch returns no rows, outht stays empty and the caller gets no ID.
            if (dt_result.Rows.Count > 0)
            {
                outht.Add("ID", dt_result.Rows[0][0]);
            }
            return rc;
        }

        public ReturnCode Edit(Hashtable ht, long ID)
        {
            // Adding UpdateUserID and UpdateDate throws if ht already holds either key.
            ht.Add("UpdateUserID", HttpContext.Current.Session["UserID"].ToString());
            ht.Add("UpdateDate", System.DateTime.Now.ToString());

            StringBuilder sb_NameValue = new StringBuilder();
            StringBuilder sb_SQL = new StringBuilder();
            sb_SQL.Append("Begin Transaction \nUpdate Satellite_CardInfo Set ");
            IDictionaryEnumerator IDE = ht.GetEnumerator();
            while (IDE.MoveNext())
            {
                sb_NameValue.Append("\n [" + IDE.Key.ToString().Replace("]", "]]") + "]=");
                // Unlike Add, values that are only whitespace also become Null here.
                if (!IDE.Value.ToString().Trim().Equals(""))
                {
                    sb_NameValue.Append("'" + IDE.Value.ToString().Replace("'", "''") + "',");
                }
                else
                {
                    sb_NameValue.Append("Null,");
                }
            }
            if (!sb_NameValue.ToString().Equals(""))
            {
                sb_SQL.Append(sb_NameValue.ToString().Substring(0, sb_NameValue.ToString().Length - 1) + " \n Where ID=" + ID + " \n");
            }
            // The detail row reads UpdateUserID back from the row just updated in the same batch,
            // so it records the new editor.
            sb_SQL.Append("Insert Into Satellite_CardChangeDetail(CardID,SubjectCode,OrgCardStatus,NewCardStatus,ChangeContent,OperatorUserID,Remark) \n Select ID,'302707',CardStatus,CardStatus,'修改',UpdateUserID,'修改' From Satellite_CardInfo Where ID="+ID+"\n");
            sb_SQL.Append("Commit Transaction");

            ReturnCode rc = DataSource.Execute(sb_SQL.ToString(), null);
            return rc;
        }

        public ReturnCode Status(int Status,long ID)
        {
            StringBuilder sb_SQL = new StringBuilder();
            // The old status is captured before the update so the detail row can hold both values.
            // If no card has this ID, @ID stays null, the update touches nothing, and the insert
            // selects no row.
            sb_SQL.Append("Begin Transaction \n" + 
                "Declare @OrgCardStatus int ,@ID bigint \n" +
                "Select @OrgCardStatus=CardStatus,@ID=ID From Satellite_CardInfo Where   ID=" + ID + " \n" +
                "Update Satellite_CardInfo Set CardStatus=" + Status);
            sb_SQL.Append(" Where ID=@ID \n");
            // The subject code and label follow the new CardStatus. Values 1, 2 and 3 each have
            // their own pair, and any other value takes the Else pair. For example, Status 2 gives
            // '302702' with '停用'.
            sb_SQL.Append("Insert Into Satellite_CardChangeDetail(CardID,SubjectCode,OrgCardStatus,NewCardStatus,ChangeContent,OperatorUserID,Remark) \n Select ID,"+
                "(Case When CardStatus=1 Then '302703' When CardStatus=2 Then '302702' When CardStatus=3 Then '302704' Else '302705' End),\n"+
                "@OrgCardStatus,CardStatus,(Case When CardStatus=1 Then '启用' When CardStatus=2 Then '停用' When CardStatus=3 Then '注销' Else '反注销' End),\n" +
                "" + HttpContext.Current.Session["UserID"].ToString()+",Null From Satellite_CardInfo Where ID="+ID+"\n" );
            sb_SQL.Append("Commit Transaction");

            ReturnCode rc = DataSource.Execute(sb_SQL.ToString(), null);
            return rc;
        }
        //移机
        public ReturnCode Move(long HouseID, long ID)
        {
            StringBuilder sb_SQL = new StringBuilder();
            // The old HouseID is read before the update so the remark can show the move.
            sb_SQL.Append("Begin Transaction \n" +
                "Declare @HouseID int ,@ID bigint \n" +
                "Select @HouseID=HouseID,@ID=ID From Satellite_CardInfo Where   ID=" + ID + " \n" +
                "Update Satellite_CardInfo Set HouseID=" + HouseID);
            sb_SQL.Append(" Where ID=@ID \n");
            // The remark joins the old and new house IDs. Moving from house 12 to house 34 gives
            // '原HouseID:12->新HouseID34'.
            sb_SQL.Append("Insert Into Satellite_CardChangeDetail(CardID,SubjectCode,OrgCardStatus,NewCardStatus,ChangeContent,OperatorUserID,Remark) \n Select ID,'302708',\n" +
                "CardStatus,CardStatus,'移机',\n" +
                "" + HttpContext.Current.Session["UserID"].ToString() + ",'原HouseID:'+Convert(varchar(20),@HouseID)+'->新HouseID"+HouseID.ToString()+"' From Satellite_CardInfo Where ID=" + ID + "\n");
            sb_SQL.Append("Commit Transaction");

            ReturnCode rc = DataSource.Execute(sb_SQL.ToString(), null);
            return rc;
        }

        public ReturnCode Del(long ID)
        {
            StringBuilder sb_SQL = new StringBuilder();
            // Detail rows for the card are deleted first, then the card itself, inside one
            // transaction.
            sb_SQL.Append("Begin Transaction \n" +
                "Declare @CardStatus int ,@ID bigint \n" +
                "Select @CardStatus=CardStatus,@ID=ID From Satellite_CardInfo Where   ID=" + ID + " \n" +
                " Delete Satellite_CardChangeDetail Where CardID=@ID \n"+
                "Delete Satellite_CardInfo Where ID=@ID \n" );
            sb_SQL.Append("Commit Transaction");

            ReturnCode rc = DataSource.Execute(sb_SQL.ToString(), null);
            return rc;
        }
    }
}
