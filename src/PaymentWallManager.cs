/*
 * Sells gold products through a web payment page opened by an Android Java bridge, then settles
 * purchases with a billing server. InappPurchase checks the terms flag, network, user ID and
 * IsInit, builds a signed query URL with GetUrl and passes it to the bridge. InappPurchaseResult
 * receives the outcome code as a string; on success it starts ReqCheckPurchaseList. That method
 * polls the consume endpoint, raises PurchaseSucceedEvent per product and confirms granted refs
 * through ReqConsumeConfirm. Init runs RestoreInAppItem, which does both server checks and then
 * sets IsInit, so purchases are refused until that first restore ends.
 */
using UnityEngine;
using System.Text;
using System.Collections;
using System;
using System.Security.Cryptography;
using System.Linq;
using System.Collections.Generic;
using System.IO;


public class PaymentWallManager : Singleton<PaymentWallManager> {
    public enum ConsumeStatus
    {
        pingback,
        consume,
        consumeConfirm
    }

    /// <summary>
    /// Codes read from the billing server's code field; ReqCheckPurchaseList retries on every value
    /// except a successed reply that carries data.
    /// </summary>
    public enum MSGCODE
    {
        successed = 31000000, // 성공
        failed = 30000000, // 실패
        invalidvalue = 30000001, // 값이 올바르지 않습니다.
        nothing = 30000002, // 조회된 결제 정보가 없습니다..
    }
    
    /// <summary>
    /// Outcome codes parsed in InappPurchaseResult, where only SUCCESSFUL leads to any work.
    /// </summary>
    public enum ResultCode {
        SUCCESSFUL = 1,    
        ERROR = 2,
        FAILED = 3,
        PROCESSING = 4,
        CANCEL = 5,
        MERCHANT_PROCESSING = 6 
    }

    /// <summary>
    /// Every field is stored as a string and parsed on read, so an int getter throws
    /// FormatException when the stored text is not an integer.
    /// </summary>
    public class Product {
        string mProduct_idx;
        string mProduct_id;
        string mProduct_cost;
        string mProduct_give_cash;
        string mProduct_bonus;
        string mProduct_name;

        public Product() { }

        public Product(string _index, string _id, string _name, string _cost, string _give_cash, string _bonus) {
            mProduct_idx = _index;
            mProduct_id = _id;
            mProduct_name = _name;
            mProduct_cost = _cost;
            mProduct_give_cash = _give_cash;
            mProduct_bonus = _bonus;
        }

        public int product_idx {
            get { return System.Int32.Parse(mProduct_idx); }
            set { mProduct_idx = value.ToString(); }
        }
        public string product_id {
            get { return mProduct_id; }
            set { mProduct_id = value.ToString(); }
        }
        public int product_cost {
            get { return System.Int32.Parse(mProduct_cost); }
            set { mProduct_cost = value.ToString(); }
        }
        public int product_give_cash {
            get { return System.Int32.Parse(mProduct_give_cash); }
            set { mProduct_give_cash = value.ToString(); }
        }
        public int product_bonus {
            get { return System.Int32.Parse(mProduct_bonus); }
            set { mProduct_bonus = value.ToString(); }
        }
        public string product_name {
            get { return mProduct_name; }
            set { mProduct_name = value; }
        }
    }

    /// <summary>
    /// Flag stays -1 when the server sends no flag, and ReqPurchasedStatusList keeps only entries
    /// whose Flag is 1.
    /// </summary>
    public class PurchasedData
    {
        public string RefId;
        public string ProductId;
        public int Flag;

        public PurchasedData()
        {
            Flag = -1;
        }
    }

    public class PurchasedItem
    {
        public int Code;
        public string Desc;
        public List<PurchasedData> DataList;

        public PurchasedItem()
        {
            DataList = new List<PurchasedData>();
        }
    }

    public class ConfirmResult
    {
        public int Code;
        public string Desc;
        public List<string> DataList; 

        public ConfirmResult()
        {
            DataList = new List<string>();
        }
    }

    private const string ConsumeServerURL = "https://billing.pelrara.example/";

    /// <summary>
    /// Rebuilt by InitItemList; GetProduct searches it linearly by product_id.
    /// </summary>
    public List<Product> ProductList = new List<Product>();

    private string projectKey = "YOUR_PAYMENTWALL_PROJECT_KEY";
    private string secretKey = "YOUR_PAYMENTWALL_SECRET_KEY";
    /// <summary>
    /// Replaced by the CouponID user ID in Init and ResumePurchase; while empty, InappPurchase
    /// requests an ID before buying.
    /// </summary>
    private string userId = "test_user_1";
    private string widgetId = "p1_1";
    private string TermsCheckFlagKey = "TermsCheckFlag";

    /// <summary>
    /// Holds the item requested while a user ID is being created, so ResumePurchase can retry the
    /// same purchase.
    /// </summary>
    private string resumeItemId = string.Empty;
    /// <summary>
    /// Whole seconds since the Unix epoch at the first Init, sent as history[registration_date].
    /// </summary>
    private string FirstTime = string.Empty;

    const string PaymentUrl = "https://api.paymentwall.com/api/subscription/?";

    private static AndroidJavaObject _android;
    /// <summary>
    /// On Android each read constructs a new bridge object; on other platforms the stored field is
    /// returned as it is.
    /// </summary>
    public static AndroidJavaObject Android {
        get {
            if (Application.platform == RuntimePlatform.Android) {
                _android = new AndroidJavaObject("com.paymentbridge.PaymentWebView");
            }
            return _android;
        }
    }

    private List<PurchasedData> PurchasedDataList = new List<PurchasedData>();
    private List<PurchasedData> ConfirmDataList = new List<PurchasedData>();
    
    /// <summary>
    /// Handlers grant the product and return true to mark it for consume confirmation; with several
    /// handlers, the last handler's return value decides.
    /// </summary>
    public static event Func<PaymentWallManager.Product, bool> PurchaseSucceedEvent;
    public event Action<bool> OnPurchaseActivityOpen;
    public bool IsInit;

    /// <summary>
    /// Makes RestoreInAppItem return at once while another restore is running.
    /// </summary>
    private bool IsTrans = false;
    private int RetryCount = 0;
    private int RetryCountMax = 5;

    // The products are listed as the manager is made, so a coupon's package reward finds its product
    // before MyRoom has run Init.
    void Awake()
    {
        InitItemList();
    }

    public void Init()
    {
        // The install time is written once, on the first run, and reloaded from PlayerPrefs
        // afterwards. For example, a first run 1000 seconds after the epoch stores "1000" and sets
        // the flag to 1.
        int initFlag = PlayerPrefs.GetInt("IsFirstInstallFlag", 0);
        FirstTime = PlayerPrefs.GetString("FirstInstallTime", "0");
        if(initFlag == 0)
        {
            DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            int intSeconds = (int)(DateTime.UtcNow - dateTime).TotalSeconds;
            FirstTime = intSeconds.ToString();
          
            PlayerPrefs.SetString("FirstInstallTime", FirstTime);
            PlayerPrefs.SetInt("IsFirstInstallFlag", 1);
        }
        userId = Singleton<CouponID>.Instance.UserID;

        // Rebuilds the list, reading the translated gold and package labels again.
        InitItemList();
        // A retry count of 1 allows up to two consume polls before the billing list check; IsInit
        // is set only after both.
        StartCoroutine(RestoreInAppItem(1));
    }

    /// <summary>
    /// Constructor order is index, id, name, cost, give_cash, bonus. Names join the amount with the
    /// translated label, and the cost is later sent as the CNY amount.
    /// </summary>
    private void InitItemList() {
        string cash = TransLanguageManager.Instance.getTranslateText("GOLD");
        string buy = TransLanguageManager.Instance.getTranslateText("BUY_PACKAGE-ITEM");
        ProductList.Clear();
        ProductList.Add(new Product("0", "ilzzinch_gold_6000", "6000" + cash, "18", "6000", "0"));
        ProductList.Add(new Product("1", "ilzzinch_gold_10500", "10500" + cash, "30", "10500", "0"));
        ProductList.Add(new Product("2", "ilzzinch_gold_22000", "22000" + cash, "60", "22000", "0"));
        ProductList.Add(new Product("3", "ilzzinch_gold_36000", "36000" + cash, "88", "36000", "0"));
        
        ProductList.Add(new Product("4", "ilzzinch_gold_package", buy, "30", "14000", "0"));
        ProductList.Add(new Product("5", "ilzzinch_package_9999", buy, "50", "10000", "0"));
    }

    public void InappPurchase(string _id) {
        

	    // Purchases stop at the terms popup until the TermsCheckFlag pref is non-zero.
	    int termsCheckFlag = PlayerPrefs.GetInt(TermsCheckFlagKey,0);
    
        if(termsCheckFlag == 0)
        {
            Singleton<MasterPopUpManager>.Instance.TermsPolicyPopup();
            return;
        }

        // Cleared first, so only an item from the current missing-ID attempt can be resumed.
        resumeItemId = string.Empty;
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            Singleton<MasterPopUpManager>.Instance.OkPopUpOpen(
                TransLanguageManager.Instance.getTranslateText("NETWORK_ALERT"),null);
            return;
        }
        // No user ID yet: the item is kept and an ID is requested, and ResumePurchase reruns this
        // method when the ID arrives.
        if (string.IsNullOrEmpty(userId))
        {
            resumeItemId = _id;
            Singleton<CouponID>.Instance.getUserID(ResumePurchase, FailCreateUserId);
            return;
        }

        // Returns silently until RestoreInAppItem has finished at least once.
        if (IsInit == false) return;

        var product = GetProduct(_id);
        if(product == null) return;

        // For example, ilzzinch_gold_10500 is sent with amount "30" and currency CNY.
        var url = GetUrl(_id, product.product_name, "CNY", product.product_cost.ToString());
        // This object's name is passed to the bridge together with the payment URL.
        Android.Call("Init", gameObject.name, url);
    }

    
    /// <summary>
    /// Collects the widget parameters, signs them with CalculateSignature version 2, and only then
    /// adds sign, so sign itself is not part of the signed set. The custom[...] and history[...]
    /// keys are signed along with the rest.
    /// </summary>
    public string GetUrl(string goodsId, string itemName, string currencyCode, string price)
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();

        dict["key"] = projectKey;
        dict["uid"] = userId;
        dict["widget"] = widgetId;
        dict["ag_external_id"] = goodsId;
        dict["ag_name"] = itemName;
        dict["ag_type"] = "fixed";
        dict["amount"] = price;
        dict["currencyCode"] = currencyCode;
        dict["ps"] = "all";
        dict["sign_version"] = "2";

        dict["userId"] = userId;
        dict["osFlag"] = "1";
        dict["packageName"] = "com.welnebex.ilzzinch";

        dict["custom[userId]"] = userId;
        dict["custom[osFlag]"] = "1";
        dict["custom[packageName]"] = "com.welnebex.ilzzinch";

        dict["success_url"] = "url://paymentsuccessful";

        dict["history[registration_date]"] = FirstTime;

        dict["sign"] = CalculateSignature(dict, secretKey, 2);

        var url = PaymentUrl + 
         BuildQueryString(dict, "&");

        return url;
    }

    /// <summary>
    /// Joins key=value pairs with separator s and leaves it off after the last pair. Values are
    /// percent-escaped and null becomes empty, but keys are not escaped, so custom[userId] keeps
    /// its brackets. For example, {a:"1 2", b:"x"} with "&amp;" gives a=1%202&amp;b=x.
    /// </summary>
    private string BuildQueryString(Dictionary<string, string> dict, string s)
    {
        StringBuilder sb = new StringBuilder();
        int index = 0;
        bool isLast = false;
        foreach (var key in dict.Keys)
        {
            if (index == dict.Count - 1)
            {
                isLast = true;
            }
            var value = Uri.EscapeDataString(dict[key] ?? string.Empty);

            if (isLast)
            {
                sb.AppendFormat("{0}={1}", key, value);
            }
            else
            {
                sb.AppendFormat("{0}={1}{2}", key, value, s);
            }

            index++;
        }

        return sb.ToString();
    }

    /// <summary>
    /// Sorts keys ordinally and concatenates key=value pairs with no separator, using raw values
    /// unlike the escaped query string. It then appends the secret and hashes the result, with MD5
    /// for version 2 and SHA-256 for any other version. For example, {b:"2", a:"1"} with secret s
    /// hashes "a=1b=2s".
    /// </summary>
    public static string CalculateSignature(Dictionary<string, string> parameters, string secret, int version)
    {
        string baseString = string.Empty;

        parameters = parameters.OrderBy(d => d.Key, StringComparer.Ordinal).ToDictionary(d => d.Key, d => d.Value);

        foreach (KeyValuePair<string, string> pair in parameters)
        {
            baseString += pair.Key + "=" + pair.Value;
        }
        baseString += secret;

        if (version == 2)
        {
            return getHash(baseString, "md5");
        }
        else
        {
            return getHash(baseString, "sha256");
        }
    }

    /// <summary>
    /// Hashes the UTF-8 bytes and returns lowercase hex at two characters per byte: 32 characters
    /// for MD5, 64 for SHA-256.
    /// </summary>
    protected static string getHash(string inputString, string algorithm)
    {
        HashAlgorithm hasher = null;
        if (algorithm == "md5") hasher = MD5.Create();
        else if (algorithm == "sha256") hasher = SHA256.Create();

        byte[] hash = hasher.ComputeHash(Encoding.UTF8.GetBytes(inputString));

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            sb.Append(hash[i].ToString("X2"));
        }

        return sb.ToString().ToLower();
    }

    public void WebViewCallBack(string _msg) {
    }

    /// <summary>
    /// Success callback of getUserID: it reads the new ID and retries the stored item, or shows an
    /// error if the ID is still empty.
    /// </summary>
    public void ResumePurchase()
    {
        userId = Singleton<CouponID>.Instance.UserID;

        if (string.IsNullOrEmpty(userId))
        {
            Singleton<MasterPopUpManager>.Instance.OkPopUpOpen(
                TransLanguageManager.Instance.getTranslateText("NETWORK_ERROR_1"),null);
            return;
        }

        InappPurchase(resumeItemId);
    }

    public void FailCreateUserId()
    {
        Singleton<MasterPopUpManager>.Instance.OkPopUpOpen(
            TransLanguageManager.Instance.getTranslateText("NETWORK_ERROR_1"),null);
    }

    /// <summary>
    /// Returns the first product whose id matches exactly, or null.
    /// </summary>
    public Product GetProduct(string _id){
        for(int i=0; i<ProductList.Count; i++){
            if( ProductList[i].product_id == _id ) {
                return ProductList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// bool.Parse accepts true or false in any letter case and throws on other text.
    /// </summary>
    public void OpenActivity(string isOpen)
    {
        if (OnPurchaseActivityOpen != null)
        {
            OnPurchaseActivityOpen(bool.Parse(isOpen));
        }
    }


    #region 결제 프로세스
    
    /// <summary>
    /// Int32.Parse throws on non-numeric text before the switch is reached.
    /// </summary>
    public void InappPurchaseResult(string code) {
        ResultCode ret = (ResultCode)Int32.Parse(code);
    /*
     * ◎ NOTIFICATION ERROR CODE
     * SUCCESSFUL : 정상
     * ERROR : 오류
     * FAILED : 실패
     * PROCESSING : 지불처리중
     * CANCEL :취소
     * MERCHANT_PROCESSING : 상점 지불처리중
     */
        switch (ret)
        {
            case ResultCode.SUCCESSFUL:

                // 10 allows up to 11 requests, one second apart, because the loop runs while
                // RetryCount <= 10.
                StartCoroutine(ReqCheckPurchaseList(10));
                break;
            case ResultCode.ERROR:
                break;
            case ResultCode.FAILED:
                break;
            case ResultCode.PROCESSING:
                break;
            case ResultCode.CANCEL:
                break;
            case ResultCode.MERCHANT_PROCESSING:
                break;
        } // End of switch ( (ResultCode)Int32.Parse (code))
    }
    /// <summary>
    /// Polls consume until a successed reply carries data. Every other outcome counts one attempt
    /// and loops, including failed, invalidvalue and successed with an empty list. RetryCount and
    /// PurchasedDataList are reset at the start.
    /// </summary>
    public IEnumerator ReqCheckPurchaseList(int _retryCount) {
        RetryCount = 0;
        PurchasedDataList.Clear();
        while (RetryCount <= _retryCount) {
            // The wait comes before each request, including the first.
            yield return new WaitForSeconds(1f);
            WWWForm form = new WWWForm();
            form.AddField("userId", userId);

            WWW www = new WWW(ConsumeServerURL + "consume", form);
            yield return www;

            PurchasedItem result = JsonToPurchasedItem(www.text) as PurchasedItem;

            switch ((MSGCODE)result.Code)
            {
                case MSGCODE.successed:
                    if (result.DataList.Count != 0)
                    {
                        for (int i = 0; i < result.DataList.Count; i++)
                        {
                            PurchasedData data = new PurchasedData();
                            data.RefId = result.DataList[i].RefId;
                            data.ProductId = result.DataList[i].ProductId;
                            PurchasedDataList.Add(data);
                        }

                        ConfirmDataList.Clear();

                        if (PurchasedDataList.Count != 0)
                        {
                            for (int i = 0; i < PurchasedDataList.Count; i++)
                            {
                                Product product = GetProduct(PurchasedDataList[i].ProductId);
                                // A product id missing from ProductList reaches the handlers as
                                // null.
                                if (PurchaseSucceedEvent(product))
                                {
                                    ConfirmDataList.Add(PurchasedDataList[i]);
                                }
                            }
                        
                            // Waits for the confirm request to finish before the coroutine ends,
                            // so a restore's next step starts afterwards.
                            yield return StartCoroutine(ReqConsumeConfirm());
                        }

                        yield break;
                    }
                    break;
                case MSGCODE.failed:
                    break;
                case MSGCODE.nothing:
                    // nothing adds its attempt here and skips the shared increment below, so each
                    // outcome costs exactly one attempt.
                    RetryCount += 1;
                    continue;
                case MSGCODE.invalidvalue:
                    break;
            }

            RetryCount += 1;
        }
        yield return 0;
    }

    /// <summary>
    /// Sends the ref ids of granted purchases as a JSON array in refs, along with userId; it is
    /// sent even when the array is empty. On a network error it stops and leaves ConfirmDataList as
    /// it is; otherwise it parses the reply and clears the list.
    /// </summary>
    IEnumerator ReqConsumeConfirm() {
        WWWForm form = new WWWForm();

        var data = JSONObject.Create();
        for (int i = 0; i < ConfirmDataList.Count; i++)
        {
            data.Add(ConfirmDataList[i].RefId);
        }

        form.AddField("refs", data.ToString());
        form.AddField("userId", userId);

        WWW www = new WWW(ConsumeServerURL + "consumeConfirm", form);
        yield return www;

        if (www.error != null)
        {

            yield break;
        }

       var result = JsonToConsumeConfirmResult(www.text);

        ConfirmDataList.Clear();

        yield return 0;
    }
    
    /// <summary>
    /// Fetches the billing list and keeps entries with Flag 1, then grants and confirms them the
    /// same way as the consume poll. On a request error the list stays empty and nothing is
    /// granted.
    /// </summary>
    public IEnumerator ReqPurchasedStatusList() {
        PurchasedDataList.Clear();

        WWWForm form = new WWWForm();
        form.AddField("userId", userId);

        WWW www = new WWW(ConsumeServerURL + "getBillingList", form);
        yield return www;

        if (www.error != null)
        {
        }
        else
        {

            PurchasedItem result = JsonToPurchasedItem(www.text) as PurchasedItem;

            for (int i = 0; i < result.DataList.Count; i++)
            {

                if(result.DataList[i].Flag == 1)
                {
                    PurchasedData data = new PurchasedData();
                    data.RefId = result.DataList[i].RefId;
                    data.ProductId = result.DataList[i].ProductId;
                    PurchasedDataList.Add(data);
                }
            }
        }

        if (PurchasedDataList.Count > 0) {
            ConfirmDataList.Clear();
            for (int i = 0; i < PurchasedDataList.Count; i++) {
                Product product = GetProduct(PurchasedDataList[i].ProductId);
                if (PurchaseSucceedEvent(product)) {
                    ConfirmDataList.Add(PurchasedDataList[i]);
                }
            }
            yield return StartCoroutine(ReqConsumeConfirm());
        }

        yield return 0;
    }

    public void Restore(int _retryCount) {
        StartCoroutine(RestoreInAppItem(_retryCount));
    }
    /// <summary>
    /// Runs the consume poll and then the billing list check, in that order. IsInit becomes true
    /// after both finish, whatever they returned.
    /// </summary>
    public IEnumerator RestoreInAppItem(int _retryCount) {
        if (IsTrans) {
            yield break;
        }
        IsTrans = true;

        yield return StartCoroutine(ReqCheckPurchaseList(_retryCount));
        yield return StartCoroutine(ReqPurchasedStatusList());

        IsInit = true;
        IsTrans = false;
    }

    /// <summary>
    /// Reads code and desc as strings. Each data node supplies ref, and product_id and flag only
    /// when present, so ProductId may stay null and Flag may stay -1. The numeric flag is truncated
    /// to int.
    /// </summary>
    public PurchasedItem JsonToPurchasedItem(string _str) {
        JSONObject json = new JSONObject(_str);
        PurchasedItem item = new PurchasedItem();
        JSONObject code = json.GetField("code");

        item.Code = Int32.Parse(code.str);

        item.Desc = json.GetField("desc").str;

        if (json.HasField("data"))
        {
            List<JSONObject> nodes = json.GetField("data").list;
            for (int i = 0; i < nodes.Count; i++)
            {
                PurchasedData data = new PurchasedData();

                data.RefId = nodes[i].GetField("ref").str;
                if (nodes[i].HasField("product_id"))
                {
                    data.ProductId = nodes[i].GetField("product_id").str;
                }

                if (nodes[i].HasField("flag"))
                {
                    data.Flag = (int)nodes[i].GetField("flag").n;
                }
                 

                item.DataList.Add(data);
            }
        }

        return item;
    }

    /// <summary>
    /// Parses code and desc the same way; data entries are read as strings, and a missing data
    /// field gives an empty list.
    /// </summary>
    public ConfirmResult JsonToConsumeConfirmResult(string _str)
    {
        ConfirmResult result = new ConfirmResult();
        JSONObject json = new JSONObject(_str);
        JSONObject code = json.GetField("code");
        result.Code = Int32.Parse(code.str);

        result.Desc = json.GetField("desc").str;

        List<JSONObject> nodes = new List<JSONObject>();
        if (json.HasField("data"))
        {
            nodes = json.GetField("data").list;
        }

        for (int i = 0; i < nodes.Count; i++)
        {
            result.DataList.Add(nodes[i].str);

        }

        return result;
    }

    /// <summary>
    /// Maps the device language to a code, and any language not listed falls back to KOR.
    /// </summary>
    private string GetConturycode()
    {
        string countryCode = string.Empty;
        if (Application.systemLanguage.Equals(SystemLanguage.Korean))
        {
            countryCode = "KOR";
        }
        else if (Application.systemLanguage.Equals(SystemLanguage.English))
        {
            countryCode = "EN";
        }
        else if (Application.systemLanguage.Equals(SystemLanguage.Japanese))
        {
            countryCode = "JP";
        }
        else if (Application.systemLanguage.Equals(SystemLanguage.ChineseTraditional))
        {
            countryCode = "TW";
        }
        else if (Application.systemLanguage.Equals(SystemLanguage.ChineseSimplified))
        {
            countryCode = "CH";
        }
        else
        {
            countryCode = "KOR";
        }


        return countryCode;
    }


    /// <summary>
    /// Returns a Korean message for each of the four codes, and an empty string for any other
    /// value.
    /// </summary>
    private string GetMsgCodeString(MSGCODE _code)
    {
        switch (_code)
        {
            case MSGCODE.successed:
                return "성공 하였습니다…";
            case MSGCODE.failed:
                return "실패 하였습니다.다시 시도해 주세요..";
            case MSGCODE.nothing:
                return "조회된 결제 정보가 없습니다...";
            case MSGCODE.invalidvalue:
                return "값이 올바르지 않습니다…";
        }
        return string.Empty;
    }

    #endregion


    public void UnityLog(string _msg)
    {
    }
}
