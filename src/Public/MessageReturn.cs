/*
 * Turns string keys into fixed Persian text for display, and column keys into Persian headers.
 * Callers get the one shared object through GetInstance and then call ReturnMessageById or
 * RenameTableColumnById. The class keeps no state apart from that instance, so the two lookups can
 * be called in any order and any number of times. Both lookups are plain switch statements, and
 * every message string is fixed in the code.
 */
namespace CaldaTec.Public
{
    /// <summary>
    /// Sealed, with a private constructor, so code outside the class cannot subclass it or create
    /// more instances, and GetInstance is the only way to get one.
    /// </summary>
    public sealed class MessageReturn
    {
        /// <summary>
        /// Holds the shared instance. It stays null until the first GetInstance call and is reused
        /// after that.
        /// </summary>
        private static MessageReturn _instance;

        /// <summary>
        /// Private, so that new MessageReturn() compiles only inside this class.
        /// </summary>
        MessageReturn()
        {

        }

        /// <summary>
        /// Returns the shared instance, creating it on the first call.
        /// </summary>
        public static MessageReturn GetInstance()
        {
            // The ?? operator reuses the stored object when it is set. Otherwise the assignment
            // expression stores a new object and returns it, so later calls return that same
            // object.
            return _instance ?? (_instance = new MessageReturn());
        }
        
        /// <summary>
        /// Looks up the message for a key. The words array is read only by the "InvalidAmount"
        /// case, which inserts values into its text; every other key ignores it.
        /// </summary>
        public string ReturnMessageById(string id,params string[] words)
        {
            string result;
            // Keys are compared with ordinal, case-sensitive string equality, so "invalidotp" does
            // not match "InvalidOtp" and gets the default text. A null id matches no case and also
            // falls to default. Some keys, such as "ContactNoValue" and "ContactNoTxtBoxNoValue",
            // return identical text from separate cases.
            switch (id)
            {
                // form login messages
                case "ContactNoValue":
                    result = "لطفا شماره تماس را وارد نمایید";
                    break;
                case "SelectCountryCode":
                    result = "کد کشور را انتخاب نمایید";
                    break;
                case "PhoneNumberIsNotAcceptable":
                    result = "شماره معتبر نمی باشد";
                    break;
                case "InvalidFormat":
                    result = "لطفا شماره تماس را با فرمت درست وارد نمایید 09123456789";
                    break;
                
                // login controller
                case "InvalidOtp":
                    result = "کد وارد شده نامعتبر است";
                    break;
                case "InvalidMobileNo":
                    result = "شماره تماس وارد شده در سیستم یافت نشد ";
                    break;
                
                //profile controller message
                case "FnameTxtBoxNoValue":
                // Two stacked labels share one body, so both the short and the long key spelling
                // give the same text. The last-name pair below works the same way.
                case "FirstNameTextBoxNoValue":
                    result = "لطفا نام را وارد نمایید";
                    break;
                case "LnameTxtBoxNoValue":
                case "LastNameTextBoxNoValue":
                    result = "لطفا نام خانوادگی را وارد نمایید";
                    break;
                case "ContactNoTxtBoxNoValue":
                    result = "لطفا شماره تماس را وارد نمایید";
                    break;
                case "WalletChargeAmountTxtBoxNoValue":
                    result = "لطفا مبلغ افزایش حساب را وارد نمایید";
                    break;
                case "InsertProfileSuccess":
                    result = " اطلاعات کاربر با موفقیت ثبت شد";
                    break;
                case "UpdateProfileSuccess":
                    result = " اطلاعات کاربر با موفقیت ویرایش شد";
                    break;
                case "FailOperation":
                    result = " عملیات ناموفق بود";
                    break;
                case "WalletChargeSuccess":
                    result = "کیف پول شما با موفقیت شارژ شد ";
                    break;
                    
                    
                //course buying messages
                case "Payed":
                    result = "پرداخت شده";
                    break;
                case "PayConfirm":
                    result = "تایید پرداخت";
                    break;
                case "PayConfirmMessage":
                    result = "آیا قصد پرداخت هزینه دوره از کیف پول خود را دارید؟";
                    break;
                case "InvalidAmount":
                    // Places words[0] and then words[1] into the sentence. The ?. only guards
                    // against an explicit null array: null elements then concatenate as empty
                    // text, so the message still builds. With no extra arguments, params passes an
                    // empty, non-null array, and words[0] throws IndexOutOfRangeException. A call
                    // such as ReturnMessageById("InvalidAmount", "1000", "500000") puts "1000"
                    // first and "500000" second.
                    result = "حداقل مبلغ افزایش کیف پول " + words?[0] + " تومان و حداکثر " + words?[1] + " تومان می باشد";
                    break;
                    
                    
                case "NoCourseFound":
                    result = "دوره آموزشی یافت نشد";
                    break;
                case "DownloadCompleted":
                    result = "دانلود فایل به پایان رسید";
                    break;
                    
                case "Hint":
                    result = "توجه";
                    break;
                case "ExitAppHint":
                    result = "آیا قصد خروج از برنامه را دارید؟";
                    break;
                case "ExitAccountHint":
                    result = "آیا قصد خروج از اکانت خود را دارید؟";
                    break;
                case "VerificationInvalid":
                    result = "لطفا کد تایید را به درستی وارد نمایید";
                    break;
                    
                    
                case "Warning":
                    result = " ";
                    break;
                case "ConnectionError":
                    result = "اشکال در برقراری ارتباط با سرور لطفا اتصال به شبکه را بررسی و مجددا تلاش کنید";
                    break;
                
                // conflict message
                case "ConfilctError":
                    result = "تعداد دستگاه های مجاز وارد شده ی شما بیش از حد مجاز است.";
                    break;
                
                case "NotEnoughSpaceToSave":
                    result = "فضای کافی برای ذخیره ی این فایل وجود ندارد.";
                    break;
                case "FileNotFound":
                    result = "فایل مورد نظر پیدا نشد لطفا دوباره دانلود نمایید";
                    break;
                case "NoFileForDisplay":
                    result = "فایلی برای نمایش وجود ندارد";
                    break;
                case "IsDisplayVideo":
                    result = " آیا می خواهید این قسمت  را پخش کنیم؟";
                    break;
                case "AreYouWantDisplayThisFile":
                    result = " آیا می خواهید این فایل را اجرا کنیم؟";
                    break;
                case "AreYouSureForDelete":
                    result = "آیا از پاک کردن این فایل اطمینان دارید ؟";
                    break;
                case "FileDeleted":
                    result = "فایل مورد نظر پاک گردید.";
                    break;
                case "FilesDeleted":
                    result = " فایل های مورد نظر حذف شدند .";
                    break;
                case "DownloadFileFaild":
                    result = "دانلود موفقیت آمیز نبود ، اتصال اینترنت خود را بررسی کنید";
                    break;
                
                
                case "DirectToPaymentPage":
                    result = "به صفحه ی پرداخت هدایت می شوید.";
                    break;
                case "ErrorInConnectingToPaymentPage":
                    result = "خطایی در اتصال به صفحه ی پرداخت پیش آمده است.";
                    break;
                case "NotEnoughWalletBalanceDirectToPaymentPage":
                    result = "موجودی کافی نیست .  به صفحه ی پرداخت هدایت می شوید.";
                    break;
                case "NotEnoughWalletBalance":
                    result = "موجودی کیف پول شما کافی نیست . از درگاه پرداخت استفاده نمایید";
                    break;
                case  "PaymentFail":
                    result= "پرداخت موفقیت آمیز نبود";
                    break;
                case  "PaymentSuccess":
                    result= "پرداخت با موفقیت انجام شد.";
                    break;
                case  "SectionIsDisable":
                    result="در حال حاضر این بخش از برنامه غیر فعال است .";
                    break;
                case  "FilesNotUploaded":
                    result="فایل های این قسمت بارگزاری نشده اند";
                    break;
                
                // OTHER
                case  "ForbiddenToUseRecorder":
                    result="شما اجازه ی رکورد این برنامه را ندارید.";
                    break;
                case  "RequestEntityTooLargeError":
                    result="لطفا بعد از 5 دقیقه مجددا تلاش نمایید";
                    break;
                case  "AreYouSureDeleteFiles":
                    result="آیا از پاک کردن فایل ها اطمینان دارید";
                    break;
                case "OperationSuccess":
                    result = "عملیات با موفقیت انجام شد";
                    break;
                case "OperationFailed":
                    result = "عملیات انجام نشد";
                    break;
                // Any key not listed above, including null, returns one generic message instead of
                // throwing an exception. A caller therefore cannot tell a mistyped key apart from
                // a real unexpected-error message.
                default:
                    result = "مشکل غیر منتظره پیش آمده لطفا مجددا تلاش نمایید";
                    break;
            }

            return result;
        }

        /// <summary>
        /// Maps a data column name to a display header for a table. This lets the same key set
        /// label columns for transaction data.
        /// </summary>
        public string RenameTableColumnById(string id)
        {
            // Uses returns inside the switch instead of a result variable, so each match exits
            // right away.
            switch (id)
            {
                case "Id":
                    return "شناسه";
                case "UserId":
                    return "شناسه کاربر";
                case "TransactionType":
                    return "نوع تراکنش";
                case "TransactionAmount":
                    return "مبلغ تراکنش";
                case "TransactionDate":
                    return "تاریخ تراکنش";
                case "TransactionAuditNumber":
                    return "شماره پیگیری";
                // Unknown names pass through unchanged, so a column without a mapping keeps its
                // own name as its header. For example, "TransactionDate" gets its Persian header,
                // while "Amount" comes back as "Amount", and null comes back as null.
                default:
                    return id;
            }

        }
    }
}
