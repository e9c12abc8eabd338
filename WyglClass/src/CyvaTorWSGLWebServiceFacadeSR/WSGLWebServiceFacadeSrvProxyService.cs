namespace WyglClass.CyvaTorWSGLWebServiceFacadeSR {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.Web.Services;
    using WSBean = WyglClass.CyvaTorWSWSVoucherSR.WSBean;
    using WSWSVoucher = WyglClass.CyvaTorWSWSVoucherSR.WSWSVoucher;
    using KDSessionId = WyglClass.CyvaTorWSWSVoucherSR.KDSessionId;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="WSGLWebServiceFacadeSoapBinding", Namespace="http://203.0.113.10:8080/ormrpc/services/WSGLWebServiceFacade")]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(WSBean))]
    public class WSGLWebServiceFacadeSrvProxyService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback getAccountBalanceOperationCompleted;
        
        private System.Threading.SendOrPostCallback getAsstActTypeOperationCompleted;
        
        private System.Threading.SendOrPostCallback getVoucherOperationCompleted;
        
        private System.Threading.SendOrPostCallback getAccountOperationCompleted;
        
        private System.Threading.SendOrPostCallback deleteVoucherOperationCompleted;
        
        private System.Threading.SendOrPostCallback getOrgOperationCompleted;
        
        private System.Threading.SendOrPostCallback checkVoucherOperationCompleted;
        
        private System.Threading.SendOrPostCallback importInitAccountBalanceOperationCompleted;
        
        private System.Threading.SendOrPostCallback importInitAssistBalanceOperationCompleted;
        
        private System.Threading.SendOrPostCallback importAssistBalanceOperationCompleted;
        
        private System.Threading.SendOrPostCallback deleteVoucherByIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback importAccountBalanceOperationCompleted;
        
        private System.Threading.SendOrPostCallback getAcctTypeDetailOperationCompleted;
        
        private System.Threading.SendOrPostCallback importVoucherOfReturnIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback deleteBalanceOperationCompleted;
        
        private System.Threading.SendOrPostCallback importVoucherOperationCompleted;
        
        private System.Threading.SendOrPostCallback getAssitBalanceOperationCompleted;
        
        private System.Threading.SendOrPostCallback exploreVoucherOperationCompleted;
        
        private System.Threading.SendOrPostCallback getAcctTypeOperationCompleted;
        
        private System.Threading.SendOrPostCallback findVoucherOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        private KDSessionId sessionId;
        
        public WSGLWebServiceFacadeSrvProxyService() {
            this.Url = global::WyglClass.Properties.Settings.Default.WyglClass_CyvaTorWSGLWebServiceFacadeSR_WSGLWebServiceFacadeSrvProxyService;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }


        }
        
        public KDSessionId SessionId
        {
            get { return sessionId;}
            set { sessionId =value;}
        }
        
        public event getAccountBalanceCompletedEventHandler getAccountBalanceCompleted;
        
        public event getAsstActTypeCompletedEventHandler getAsstActTypeCompleted;
        
        public event getVoucherCompletedEventHandler getVoucherCompleted;
        
        public event getAccountCompletedEventHandler getAccountCompleted;
        
        public event deleteVoucherCompletedEventHandler deleteVoucherCompleted;
        
        public event getOrgCompletedEventHandler getOrgCompleted;
        
        public event checkVoucherCompletedEventHandler checkVoucherCompleted;
        
        public event importInitAccountBalanceCompletedEventHandler importInitAccountBalanceCompleted;
        
        public event importInitAssistBalanceCompletedEventHandler importInitAssistBalanceCompleted;
        
        public event importAssistBalanceCompletedEventHandler importAssistBalanceCompleted;
        
        public event deleteVoucherByIDCompletedEventHandler deleteVoucherByIDCompleted;
        
        public event importAccountBalanceCompletedEventHandler importAccountBalanceCompleted;
        
        public event getAcctTypeDetailCompletedEventHandler getAcctTypeDetailCompleted;
        
        public event importVoucherOfReturnIDCompletedEventHandler importVoucherOfReturnIDCompleted;
        
        public event deleteBalanceCompletedEventHandler deleteBalanceCompleted;
        
        public event importVoucherCompletedEventHandler importVoucherCompleted;
        
        public event getAssitBalanceCompletedEventHandler getAssitBalanceCompleted;
        
        public event exploreVoucherCompletedEventHandler exploreVoucherCompleted;
        
        public event getAcctTypeCompletedEventHandler getAcctTypeCompleted;
        
        public event findVoucherCompletedEventHandler findVoucherCompleted;
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://webservice.app.gl.fi.eas.kingdee.com", ResponseNamespace="http://203.0.113.10:8080/ormrpc/services/WSGLWebServiceFacade")]
        [return: System.Xml.Serialization.SoapElementAttribute("getAccountBalanceReturn")]

        public string[] getAccountBalance(string orgNumber, string year, string period, int fromRow, int toRow) {
            object[] results = this.Invoke("getAccountBalance", new object[] {
                        orgNumber,
                        year,
                        period,
                        fromRow,
                        toRow});
            return ((string[])(results[0]));
        }
        
        public void getAccountBalanceAsync(string orgNumber, string year, string period, int fromRow, int toRow) {
            this.getAccountBalanceAsync(orgNumber, year, period, fromRow, toRow, null);
        }
        
        public void getAccountBalanceAsync(string orgNumber, string year, string period, int fromRow, int toRow, object userState) {
            if ((this.getAccountBalanceOperationCompleted == null)) {
                this.getAccountBalanceOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetAccountBalanceOperationCompleted);
            }
            this.InvokeAsync("getAccountBalance", new object[] {
                        orgNumber,
                        year,
                        period,
                        fromRow,
                        toRow}, this.getAccountBalanceOperationCompleted, userState);
        }
        
        private void OngetAccountBalanceOperationCompleted(object arg) {
            if ((this.getAccountBalanceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getAccountBalanceCompleted(this, new getAccountBalanceCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://webservice.app.gl.fi.eas.kingdee.com", ResponseNamespace="http://203.0.113.10:8080/ormrpc/services/WSGLWebServiceFacade")]
        [return: System.Xml.Serialization.SoapElementAttribute("getAsstActTypeReturn")]

        public string[] getAsstActType(string orgNumber, string acctTypeNum) {
            object[] results = this.Invoke("getAsstActType", new object[] {
                        orgNumber,
                        acctTypeNum});
            return ((string[])(results[0]));
        }
        
        public void getAsstActTypeAsync(string orgNumber, string acctTypeNum) {
            this.getAsstActTypeAsync(orgNumber, acctTypeNum, null);
        }
        
        public void getAsstActTypeAsync(string orgNumber, string acctTypeNum, object userState) {
            if ((this.getAsstActTypeOperationCompleted == null)) {
                this.getAsstActTypeOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetAsstActTypeOperationCompleted);
            }
            this.InvokeAsync("getAsstActType", new object[] {
                        orgNumber,
                        acctTypeNum}, this.getAsstActTypeOperationCompleted, userState);
        }
        
        private void OngetAsstActTypeOperationCompleted(object arg) {
            if ((this.getAsstActTypeCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getAsstActTypeCompleted(this, new getAsstActTypeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://webservice.app.gl.fi.eas.kingdee.com", ResponseNamespace="http://203.0.113.10:8080/ormrpc/services/WSGLWebServiceFacade")]
        [return: System.Xml.Serialization.SoapElementAttribute("getVoucherReturn")]

        public string[] getVoucher(string orgNumber, string year, string period, int fromRow, int toRow) {
            object[] results = this.Invoke("getVoucher", new object[] {
                        orgNumber,
                        year,
                        period,
                        fromRow,
                        toRow});
            return ((string[])(results[0]));
        }
        
        public void getVoucherAsync(string orgNumber, string year, string period, int fromRow, int toRow) {
            this.getVoucherAsync(orgNumber, year, period, fromRow, toRow, null);
        }
        
        public void getVoucherAsync(string orgNumber, string year, string period, int fromRow, int toRow, object userState) {
            if ((this.getVoucherOperationCompleted == null)) {
                this.getVoucherOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetVoucherOperationCompleted);
            }
            this.InvokeAsync("getVoucher", new object[] {
                        orgNumber,
                        year,
                        period,
                        fromRow,
                        toRow}, this.getVoucherOperationCompleted, userState);
        }
        
        private void OngetVoucherOperationCompleted(object arg) {
            if ((this.getVoucherCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getVoucherCompleted(this, new getVoucherCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://webservice.app.gl.fi.eas.kingdee.com", ResponseNamespace="http://203.0.113.10:8080/ormrpc/services/WSGLWebServiceFacade")]
        [return: System.Xml.Serialization.SoapElementAttribute("getAccountReturn")]

        public string[] getAccount(string orgNumber, int fromRow, int toRow) {
            object[] results = this.Invoke("getAccount", new object[] {
                        orgNumber,
                        fromRow,
                        toRow});
            return ((string[])(results[0]));
        }
        
        public void getAccountAsync(string orgNumber, int fromRow, int toRow) {
            this.getAccountAsync(orgNumber, fromRow, toRow, null);
        }
        
        public void getAccountAsync(string orgNumber, int fromRow, int toRow, object userState) {
            if ((this.getAccountOperationCompleted == null)) {
                this.getAccountOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetAccountOperationCompleted);
            }
            this.InvokeAsync("getAccount", new object[] {
                        orgNumber,
                        fromRow,
                        toRow}, this.getAccountOperationCompleted, userState);
        }
        
        private void OngetAccountOperationCompleted(object arg) {
            if ((this.getAccountCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getAccountCompleted(this, new getAccountCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://webservice.app.gl.fi.eas.kingdee.com", ResponseNamespace="http://203.0.113.10:8080/ormrpc/services/WSGLWebServiceFacade")]
        [return: System.Xml.Serialization.SoapElementAttribute("deleteVoucherReturn")]

        public int deleteVoucher(string companyNumber, string period, string voucherNumber, string fexp) {
            object[] results = this.Invoke("deleteVoucher", new object[] {
                        companyNumber,
                        period,
                        voucherNumber,
                        fexp});
            return ((int)(results[0]));
        }
        
        public void deleteVoucherAsync(string companyNumber, string period, string voucherNumber, string fexp) {
            this.deleteVoucherAsync(companyNumber, period, voucherNumber, fexp, null);
        }
        
        public void deleteVoucherAsync(string companyNumber, string period, string voucherNumber, string fexp, object userState) {
            if ((this.deleteVoucherOperationCompleted == null)) {
                this.deleteVoucherOperationCompleted = new System.Threading.SendOrPostCallback(this.OndeleteVoucherOperationCompleted);
            }
            this.InvokeAsync("deleteVoucher", new object[] {
                        companyNumber,
                        period,
                        voucherNumber,
                        fexp}, this.deleteVoucherOperationCompleted, userState);
        }
        
        private void OndeleteVoucherOperationCompleted(object arg) {
            if ((this.deleteVoucherCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.deleteVoucherCompleted(this, new deleteVoucherCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://webservice.app.gl.fi.eas.kingdee.com", ResponseNamespace="http://203.0.113.10:8080/ormrpc/services/WSGLWebServiceFacade")]
        [return: System.Xml.Serialization.SoapElementAttribute("getOrgReturn")]

        public string[] getOrg(string number) {
            object[] results = this.Invoke("getOrg", new object[] {
                        number});
            return ((string[])(results[0]));
        }
        
        public void getOrgAsync(string number) {
            this.getOrgAsync(number, null);
        }
        
        public void getOrgAsync(string number, object userState) {
            if ((this.getOrgOperationCompleted == null)) {
                this.getOrgOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetOrgOperationCompleted);
            }
            this.InvokeAsync("getOrg", new object[] {
                        number}, this.getOrgOperationCompleted, userState);
        }
        
        private void OngetOrgOperationCompleted(object arg) {
            if ((this.getOrgCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getOrgCompleted(this, new getOrgCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://webservice.app.gl.fi.eas.kingdee.com", ResponseNamespace="http://203.0.113.10:8080/ormrpc/services/WSGLWebServiceFacade")]
        [return: System.Xml.Serialization.SoapElementAttribute("checkVoucherReturn")]

        public string checkVoucher(string comNumber, int year, int periodNumber, string number, double amount) {
            object[] results = this.Invoke("checkVoucher", new object[] {
                        comNumber,
                        year,
                        periodNumber,
                        number,
                        amount});
            return ((string)(results[0]));
        }
        
        public void checkVoucherAsync(string comNumber, int year, int periodNumber, string number, double amount) {
            this.checkVoucherAsync(comNumber, year, periodNumber, number, amount, null);
        }
        
        public void checkVoucherAsync(string comNumber, int year, int periodNumber, string number, double amount, object userState) {
            if ((this.checkVoucherOperationCompleted == null)) {
                this.checkVoucherOperationCompleted = new System.Threading.SendOrPostCallback(this.OncheckVoucherOperationCompleted);
            }
            this.InvokeAsync("checkVoucher", new object[] {
                        comNumber,
                        year,
                        periodNumber,
                        number,
                        amount}, this.checkVoucherOperationCompleted, userState);
        }
        
        private void OncheckVoucherOperationCompleted(object arg) {
            if ((this.checkVoucherCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.checkVoucherCompleted(this, new checkVoucherCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://webservice.app.gl.fi.eas.kingdee.com", ResponseNamespace="http://203.0.113.10:8080/ormrpc/services/WSGLWebServiceFacade")]
        [return: System.Xml.Serialization.SoapElementAttribute("importInitAccountBalanceReturn")]

        public string importInitAccountBalance(WSWSAccountBalance[] initAccountBalanceCol) {
            object[] results = this.Invoke("importInitAccountBalance", new object[] {
                        initAccountBalanceCol});
            return ((string)(results[0]));
        }
        
        public void importInitAccountBalanceAsync(WSWSAccountBalance[] initAccountBalanceCol) {
            this.importInitAccountBalanceAsync(initAccountBalanceCol, null);
        }
        
        public void importInitAccountBalanceAsync(WSWSAccountBalance[] initAccountBalanceCol, object userState) {
            if ((this.importInitAccountBalanceOperationCompleted == null)) {
                this.importInitAccountBalanceOperationCompleted = new System.Threading.SendOrPostCallback(this.OnimportInitAccountBalanceOperationCompleted);
            }
            this.InvokeAsync("importInitAccountBalance", new object[] {
                        initAccountBalanceCol}, this.importInitAccountBalanceOperationCompleted, userState);
        }
        
        private void OnimportInitAccountBalanceOperationCompleted(object arg) {
            if ((this.importInitAccountBalanceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.importInitAccountBalanceCompleted(this, new importInitAccountBalanceCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://webservice.app.gl.fi.eas.kingdee.com", ResponseNamespace="http://203.0.113.10:8080/ormrpc/services/WSGLWebServiceFacade")]
        public void importInitAssistBalance(WSWSAssistBalance[] initAssistBalanceBalance) {
            this.Invoke("importInitAssistBalance", new object[] {
                        initAssistBalanceBalance});
        }
        
        public void importInitAssistBalanceAsync(WSWSAssistBalance[] initAssistBalanceBalance) {
            this.importInitAssistBalanceAsync(initAssistBalanceBalance, null);
        }
        
        public void importInitAssistBalanceAsync(WSWSAssistBalance[] initAssistBalanceBalance, object userState) {
            if ((this.importInitAssistBalanceOperationCompleted == null)) {
                this.importInitAssistBalanceOperationCompleted = new System.Threading.SendOrPostCallback(this.OnimportInitAssistBalanceOperationCompleted);
            }
            this.InvokeAsync("importInitAssistBalance", new object[] {
                        initAssistBalanceBalance}, this.importInitAssistBalanceOperationCompleted, userState);
        }
        
        private void OnimportInitAssistBalanceOperationCompleted(object arg) {
            if ((this.importInitAssistBalanceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.importInitAssistBalanceCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://webservice.app.gl.fi.eas.kingdee.com", ResponseNamespace="http://203.0.113.10:8080/ormrpc/services/WSGLWebServiceFacade")]
        [return: System.Xml.Serialization.SoapElementAttribute("importAssistBalanceReturn")]

        public string importAssistBalance(WSWSAssistBalance[] assistBalanceCol) {
            object[] results = this.Invoke("importAssistBalance", new object[] {
                        assistBalanceCol});
            return ((string)(results[0]));
        }
        
        public void importAssistBalanceAsync(WSWSAssistBalance[] assistBalanceCol) {
            this.importAssistBalanceAsync(assistBalanceCol, null);
        }
        
        public void importAssistBalanceAsync(WSWSAssistBalance[] assistBalanceCol, object userState) {
            if ((this.importAssistBalanceOperationCompleted == null)) {
                this.importAssistBalanceOperationCompleted = new System.Threading.SendOrPostCallback(this.OnimportAssistBalanceOperationCompleted);
            }
            this.InvokeAsync("importAssistBalance", new object[] {
                        assistBalanceCol}, this.importAssistBalanceOperationCompleted, userState);
        }
        
        private void OnimportAssistBalanceOperationCompleted(object arg) {
            if ((this.importAssistBalanceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.importAssistBalanceCompleted(this, new importAssistBalanceCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://webservice.app.gl.fi.eas.kingdee.com", ResponseNamespace="http://203.0.113.10:8080/ormrpc/services/WSGLWebServiceFacade")]
        [return: System.Xml.Serialization.SoapElementAttribute("deleteVoucherByIDReturn")]

        public int deleteVoucherByID(string companyNumber, string voucherID) {
            object[] results = this.Invoke("deleteVoucherByID", new object[] {
                        companyNumber,
                        voucherID});
            return ((int)(results[0]));
        }
        
        public void deleteVoucherByIDAsync(string companyNumber, string voucherID) {
            this.deleteVoucherByIDAsync(companyNumber, voucherID, null);
        }
        
        public void deleteVoucherByIDAsync(string companyNumber, string voucherID, object userState) {
            if ((this.deleteVoucherByIDOperationCompleted == null)) {
                this.deleteVoucherByIDOperationCompleted = new System.Threading.SendOrPostCallback(this.OndeleteVoucherByIDOperationCompleted);
            }
            this.InvokeAsync("deleteVoucherByID", new object[] {
                        companyNumber,
                        voucherID}, this.deleteVoucherByIDOperationCompleted, userState);
        }
        
        private void OndeleteVoucherByIDOperationCompleted(object arg) {
            if ((this.deleteVoucherByIDCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.deleteVoucherByIDCompleted(this, new deleteVoucherByIDCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://webservice.app.gl.fi.eas.kingdee.com", ResponseNamespace="http://203.0.113.10:8080/ormrpc/services/WSGLWebServiceFacade")]
        [return: System.Xml.Serialization.SoapElementAttribute("importAccountBalanceReturn")]

        public string importAccountBalance(WSWSAccountBalance[] accountBalanceCols) {
            object[] results = this.Invoke("importAccountBalance", new object[] {
                        accountBalanceCols});
            return ((string)(results[0]));
        }
        
        public void importAccountBalanceAsync(WSWSAccountBalance[] accountBalanceCols) {
            this.importAccountBalanceAsync(accountBalanceCols, null);
        }
        
        public void importAccountBalanceAsync(WSWSAccountBalance[] accountBalanceCols, object userState) {
            if ((this.importAccountBalanceOperationCompleted == null)) {
                this.importAccountBalanceOperationCompleted = new System.Threading.SendOrPostCallback(this.OnimportAccountBalanceOperationCompleted);
            }
            this.InvokeAsync("importAccountBalance", new object[] {
                        accountBalanceCols}, this.importAccountBalanceOperationCompleted, userState);
        }
        
        private void OnimportAccountBalanceOperationCompleted(object arg) {
            if ((this.importAccountBalanceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.importAccountBalanceCompleted(this, new importAccountBalanceCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://webservice.app.gl.fi.eas.kingdee.com", ResponseNamespace="http://203.0.113.10:8080/ormrpc/services/WSGLWebServiceFacade")]
        [return: System.Xml.Serialization.SoapElementAttribute("getAcctTypeDetailReturn")]

        public string[] getAcctTypeDetail(string orgNumber, string asstActTypeNum) {
            object[] results = this.Invoke("getAcctTypeDetail", new object[] {
                        orgNumber,
                        asstActTypeNum});
            return ((string[])(results[0]));
        }
        
        public void getAcctTypeDetailAsync(string orgNumber, string asstActTypeNum) {
            this.getAcctTypeDetailAsync(orgNumber, asstActTypeNum, null);
        }
        
        public void getAcctTypeDetailAsync(string orgNumber, string asstActTypeNum, object userState) {
            if ((this.getAcctTypeDetailOperationCompleted == null)) {
                this.getAcctTypeDetailOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetAcctTypeDetailOperationCompleted);
            }
            this.InvokeAsync("getAcctTypeDetail", new object[] {
                        orgNumber,
                        asstActTypeNum}, this.getAcctTypeDetailOperationCompleted, userState);
        }
        
        private void OngetAcctTypeDetailOperationCompleted(object arg) {
            if ((this.getAcctTypeDetailCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getAcctTypeDetailCompleted(this, new getAcctTypeDetailCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://webservice.app.gl.fi.eas.kingdee.com", ResponseNamespace="http://203.0.113.10:8080/ormrpc/services/WSGLWebServiceFacade")]
        [return: System.Xml.Serialization.SoapElementAttribute("importVoucherOfReturnIDReturn")]

        public string[] importVoucherOfReturnID(WSWSVoucher[] col, int isSubmit, int isVerify, int isCashflow) {
            object[] results = this.Invoke("importVoucherOfReturnID", new object[] {
                        col,
                        isSubmit,
                        isVerify,
                        isCashflow});
            return ((string[])(results[0]));
        }
        
        public void importVoucherOfReturnIDAsync(WSWSVoucher[] col, int isSubmit, int isVerify, int isCashflow) {
            this.importVoucherOfReturnIDAsync(col, isSubmit, isVerify, isCashflow, null);
        }
        
        public void importVoucherOfReturnIDAsync(WSWSVoucher[] col, int isSubmit, int isVerify, int isCashflow, object userState) {
            if ((this.importVoucherOfReturnIDOperationCompleted == null)) {
                this.importVoucherOfReturnIDOperationCompleted = new System.Threading.SendOrPostCallback(this.OnimportVoucherOfReturnIDOperationCompleted);
            }
            this.InvokeAsync("importVoucherOfReturnID", new object[] {
                        col,
                        isSubmit,
                        isVerify,
                        isCashflow}, this.importVoucherOfReturnIDOperationCompleted, userState);
        }
        
        private void OnimportVoucherOfReturnIDOperationCompleted(object arg) {
            if ((this.importVoucherOfReturnIDCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.importVoucherOfReturnIDCompleted(this, new importVoucherOfReturnIDCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://webservice.app.gl.fi.eas.kingdee.com", ResponseNamespace="http://203.0.113.10:8080/ormrpc/services/WSGLWebServiceFacade")]
        [return: System.Xml.Serialization.SoapElementAttribute("deleteBalanceReturn")]

        public bool deleteBalance(string companyNumber, int year, int period) {
            object[] results = this.Invoke("deleteBalance", new object[] {
                        companyNumber,
                        year,
                        period});
            return ((bool)(results[0]));
        }
        
        public void deleteBalanceAsync(string companyNumber, int year, int period) {
            this.deleteBalanceAsync(companyNumber, year, period, null);
        }
        
        public void deleteBalanceAsync(string companyNumber, int year, int period, object userState) {
            if ((this.deleteBalanceOperationCompleted == null)) {
                this.deleteBalanceOperationCompleted = new System.Threading.SendOrPostCallback(this.OndeleteBalanceOperationCompleted);
            }
            this.InvokeAsync("deleteBalance", new object[] {
                        companyNumber,
                        year,
                        period}, this.deleteBalanceOperationCompleted, userState);
        }
        
        private void OndeleteBalanceOperationCompleted(object arg) {
            if ((this.deleteBalanceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.deleteBalanceCompleted(this, new deleteBalanceCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://webservice.app.gl.fi.eas.kingdee.com", ResponseNamespace="http://203.0.113.10:8080/ormrpc/services/WSGLWebServiceFacade")]
        [return: System.Xml.Serialization.SoapElementAttribute("importVoucherReturn")]
        [System.Web.Services.Protocols.SoapHeaderAttribute("SessionId")]
        public string[] importVoucher(WSWSVoucher[] col, int isSubmit, int isVerify, int isCashflow) {
            object[] results = this.Invoke("importVoucher", new object[] {
                        col,
                        isSubmit,
                        isVerify,
                        isCashflow});
            return ((string[])(results[0]));
        }
        
        public void importVoucherAsync(WSWSVoucher[] col, int isSubmit, int isVerify, int isCashflow) {
            this.importVoucherAsync(col, isSubmit, isVerify, isCashflow, null);
        }
        
        public void importVoucherAsync(WSWSVoucher[] col, int isSubmit, int isVerify, int isCashflow, object userState) {
            if ((this.importVoucherOperationCompleted == null)) {
                this.importVoucherOperationCompleted = new System.Threading.SendOrPostCallback(this.OnimportVoucherOperationCompleted);
            }
            this.InvokeAsync("importVoucher", new object[] {
                        col,
                        isSubmit,
                        isVerify,
                        isCashflow}, this.importVoucherOperationCompleted, userState);
        }
        
        private void OnimportVoucherOperationCompleted(object arg) {
            if ((this.importVoucherCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.importVoucherCompleted(this, new importVoucherCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://webservice.app.gl.fi.eas.kingdee.com", ResponseNamespace="http://203.0.113.10:8080/ormrpc/services/WSGLWebServiceFacade")]
        [return: System.Xml.Serialization.SoapElementAttribute("getAssitBalanceReturn")]

        public string[] getAssitBalance(string orgnumber, string accountNumber, string year, string period, int fromRow, int toRow) {
            object[] results = this.Invoke("getAssitBalance", new object[] {
                        orgnumber,
                        accountNumber,
                        year,
                        period,
                        fromRow,
                        toRow});
            return ((string[])(results[0]));
        }
        
        public void getAssitBalanceAsync(string orgnumber, string accountNumber, string year, string period, int fromRow, int toRow) {
            this.getAssitBalanceAsync(orgnumber, accountNumber, year, period, fromRow, toRow, null);
        }
        
        public void getAssitBalanceAsync(string orgnumber, string accountNumber, string year, string period, int fromRow, int toRow, object userState) {
            if ((this.getAssitBalanceOperationCompleted == null)) {
                this.getAssitBalanceOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetAssitBalanceOperationCompleted);
            }
            this.InvokeAsync("getAssitBalance", new object[] {
                        orgnumber,
                        accountNumber,
                        year,
                        period,
                        fromRow,
                        toRow}, this.getAssitBalanceOperationCompleted, userState);
        }
        
        private void OngetAssitBalanceOperationCompleted(object arg) {
            if ((this.getAssitBalanceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getAssitBalanceCompleted(this, new getAssitBalanceCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://webservice.app.gl.fi.eas.kingdee.com", ResponseNamespace="http://203.0.113.10:8080/ormrpc/services/WSGLWebServiceFacade")]
        [return: System.Xml.Serialization.SoapElementAttribute("exploreVoucherReturn")]

        public string exploreVoucher(string companyId, int year, int periodNumber, string voucherType, string number) {
            object[] results = this.Invoke("exploreVoucher", new object[] {
                        companyId,
                        year,
                        periodNumber,
                        voucherType,
                        number});
            return ((string)(results[0]));
        }
        
        public void exploreVoucherAsync(string companyId, int year, int periodNumber, string voucherType, string number) {
            this.exploreVoucherAsync(companyId, year, periodNumber, voucherType, number, null);
        }
        
        public void exploreVoucherAsync(string companyId, int year, int periodNumber, string voucherType, string number, object userState) {
            if ((this.exploreVoucherOperationCompleted == null)) {
                this.exploreVoucherOperationCompleted = new System.Threading.SendOrPostCallback(this.OnexploreVoucherOperationCompleted);
            }
            this.InvokeAsync("exploreVoucher", new object[] {
                        companyId,
                        year,
                        periodNumber,
                        voucherType,
                        number}, this.exploreVoucherOperationCompleted, userState);
        }
        
        private void OnexploreVoucherOperationCompleted(object arg) {
            if ((this.exploreVoucherCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.exploreVoucherCompleted(this, new exploreVoucherCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://webservice.app.gl.fi.eas.kingdee.com", ResponseNamespace="http://203.0.113.10:8080/ormrpc/services/WSGLWebServiceFacade")]
        [return: System.Xml.Serialization.SoapElementAttribute("getAcctTypeReturn")]

        public string[] getAcctType(string orgNumber) {
            object[] results = this.Invoke("getAcctType", new object[] {
                        orgNumber});
            return ((string[])(results[0]));
        }
        
        public void getAcctTypeAsync(string orgNumber) {
            this.getAcctTypeAsync(orgNumber, null);
        }
        
        public void getAcctTypeAsync(string orgNumber, object userState) {
            if ((this.getAcctTypeOperationCompleted == null)) {
                this.getAcctTypeOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetAcctTypeOperationCompleted);
            }
            this.InvokeAsync("getAcctType", new object[] {
                        orgNumber}, this.getAcctTypeOperationCompleted, userState);
        }
        
        private void OngetAcctTypeOperationCompleted(object arg) {
            if ((this.getAcctTypeCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getAcctTypeCompleted(this, new getAcctTypeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://webservice.app.gl.fi.eas.kingdee.com", ResponseNamespace="http://203.0.113.10:8080/ormrpc/services/WSGLWebServiceFacade")]
        [return: System.Xml.Serialization.SoapElementAttribute("findVoucherReturn")]

        public string[] findVoucher(string comNumber, int year, int periodNnumber) {
            object[] results = this.Invoke("findVoucher", new object[] {
                        comNumber,
                        year,
                        periodNnumber});
            return ((string[])(results[0]));
        }
        
        public void findVoucherAsync(string comNumber, int year, int periodNnumber) {
            this.findVoucherAsync(comNumber, year, periodNnumber, null);
        }
        
        public void findVoucherAsync(string comNumber, int year, int periodNnumber, object userState) {
            if ((this.findVoucherOperationCompleted == null)) {
                this.findVoucherOperationCompleted = new System.Threading.SendOrPostCallback(this.OnfindVoucherOperationCompleted);
            }
            this.InvokeAsync("findVoucher", new object[] {
                        comNumber,
                        year,
                        periodNnumber}, this.findVoucherOperationCompleted, userState);
        }
        
        private void OnfindVoucherOperationCompleted(object arg) {
            if ((this.findVoucherCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.findVoucherCompleted(this, new findVoucherCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
}
