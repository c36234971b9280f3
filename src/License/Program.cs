/*
 * Command-line license tool built on the Paddle SDK: Main configures the SDK, loads the product,
 * then dispatches on the first argument to a status check, deactivation or activation, and ends
 * the process with an ExitCode value. Deactivate and Activate each start the SDK call on a worker
 * task and block on a semaphore until its callback or a catch block releases it, so the exit code
 * written on the worker side is read only after that release. Activate first checks that the
 * license directory can be written.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using PaddleSDK;
using PaddleSDK.Analytics;
using PaddleSDK.Product;
using Action = System.Action;

namespace Fork.License
{
    class Program
    {
        /// <summary>
        /// The local application data folder joined with "Fork", computed once when the type is
        /// initialized.
        /// </summary>
        public static readonly string ForkDirectoryPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Fork");
        
        const string PaddleProductId = "YOUR_PADDLE_PRODUCT_ID";

        /// <summary>
        /// Recomputed on every read: the common application data folder, a forward slash, then the
        /// executing assembly's name.
        /// </summary>
        static string LicenseDirectory
        {
            get
            {
                var commonApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                var productName = Assembly.GetExecutingAssembly().GetName().Name;
                return commonApplicationData + "/" + productName;
            }

        }

        /// <summary>
        /// Setup failures end the process before any argument is examined: an SDK configuration
        /// error exits with InitializeSdk (1), and a null product exits with LoadPaddleProduct (2).
        /// </summary>
        static void Main(string[] args)
        {
            try
            {
                InitializePaddle();
            }
            catch (Exception exception)
            {
                Console.WriteLine("Failed to initialize Paddle SDK:\n" + exception.Message);
                Environment.Exit((int) ExitCode.InitializeSdk);
                return;
            }

            var product = Paddle.Instance.Product;
            if (product == null)
            {
                Console.WriteLine("Failed to load Paddle Product");
                Environment.Exit((int) ExitCode.LoadPaddleProduct);
                return;
            }

            // No arguments or "status" checks the license. "activate" needs the email in args[1]
            // and the key in args[2], so "activate" with fewer than three arguments matches no
            // branch.
            if (args.Length == 0 || (args.Length > 0 && args[0] == "status"))
            {
                Environment.Exit((int) CheckLicense(product));
                return;
            }
            else if (args[0] == "deactivate")
            {
                Environment.Exit((int) Deactivate(product));
                return;
            }
            else if (args.Length >= 3 && args[0] == "activate")
            {
                Environment.Exit((int) Activate(product, args[1], args[2]));
                return;
            }
        }

        /// <summary>
        /// Prints the activation email on success so a caller can read it from standard output; any
        /// exception from the SDK maps to CheckLicense (4).
        /// </summary>
        static ExitCode CheckLicense(PaddleProduct product)
        {
            try
            {
                if (product.Activated)
                {
                    Console.WriteLine(product.ActivationEmail);
                    return ExitCode.Ok;
                }

                Console.WriteLine("License is not activated");
                return ExitCode.LicenseNotActivated;
            }
            catch (Exception exception)
            {
                Console.WriteLine("Failed to check if license is activated:\n" + exception.Message);
                return ExitCode.CheckLicense;
            }
        }

        /// <summary>
        /// Analytics tracking is turned off before the SDK is configured. Exceptions are not caught
        /// here; they reach Main, which exits with InitializeSdk.
        /// </summary>
        static void InitializePaddle()
        {
            new AnalyticsHelper().DisableTracking();
            var vendorId = "YOUR_PADDLE_VENDOR_ID";
            var publicKey = "YOUR_PADDLE_API_KEY";
            var productConfig = new PaddleProductConfig()
            {
                ProductName = "Fork",
                VendorName = "Alex Sample"
            };

            Paddle.Configure(publicKey, vendorId, PaddleProductId, productConfig);
        }

        /// <summary>
        /// Blocks until the asynchronous deactivation reports back. The semaphore starts at zero
        /// with a maximum of one, so WaitOne waits for a single Release from either the callback or
        /// the catch block. exitCode is a captured local that the worker side writes and this
        /// thread reads after that wait.
        /// </summary>
        static ExitCode Deactivate(PaddleProduct product)
        {
            var exitCode = ExitCode.Ok;
            var sem = new Semaphore(0, 1);
            Task.Run(() =>
            {
                try
                {
                    //Action<state->bool, error->string> 
                    product.Deactivate((state, error) =>
                    {
                        if (state)
                        {
                            Console.WriteLine("License deactivation succeeded");
                        }
                        else if (error == "Unable to find requested activation")
                        {
                            // The server cannot find this activation, so it is reported as success
                            // and DestroyActivation is called on the product.
                            Console.WriteLine("License deactivation succeeded");
                            product.DestroyActivation();
                        }
                        else if (error == "Bad method call")
                        {
                            // "Bad method call" is treated as a failure only while the product
                            // still reports itself as activated.
                            if (product.Activated)
                            {
                                Console.WriteLine("License deactivation failed: " + error);
                                exitCode = ExitCode.BadMethodCall;
                            }
                            else
                            {
                                //Here we get "Bad method call" only when trying to deactivate already deactivated state
                                Console.WriteLine("License deactivation succeeded");
                            }
                        }
                        else
                        {
                            // Any other error message ends with UnableFindLicenseActivation (5).
                            Console.WriteLine("License deactivation failed: " + error);
                            exitCode = ExitCode.UnableFindLicenseActivation;
                        }

                        // Released on every callback path so the thread waiting in Deactivate
                        // resumes.
                        sem.Release();
                    });
                }
                catch (Exception exception)
                {
                    Console.WriteLine("Failed to deactivate product", exception);
                    exitCode = ExitCode.UnableDeactivate;
                    // If the SDK call throws, the callback may never run, so the semaphore is
                    // released here as well; otherwise WaitOne would block forever.
                    sem.Release();
                }
                
            });
            sem.WaitOne();
            return exitCode;
        }

        /// <summary>
        /// Returns LicenseDirIsNotWriteable (11) without calling the SDK if the write check fails;
        /// otherwise uses the same semaphore handshake as Deactivate.
        /// </summary>
        public static ExitCode Activate(PaddleProduct product, string email, string licenseKey)
        {
            if (!IsLicenseDirectoryWriteable())
            {
                return ExitCode.LicenseDirIsNotWriteable;
            }

            var exitCode = ExitCode.Ok;
            var sem = new Semaphore(0, 1);
            Task.Run(() =>
            {
                try
                {
                    //Action<state->VerificationState, error->string>
                    product.ActivateWithEmail(email, licenseKey, (state, error) =>
                    {
                        // The verification state sets the initial exit code; Verified leaves it at
                        // Ok.
                        switch (state)
                        {
                            case VerificationState.Unverified:
                                Console.WriteLine("License activation failed: Unverified. " + error);
                                exitCode = ExitCode.Unverified;
                                break;
                            case VerificationState.UnableToVerify:
                                exitCode = ExitCode.UnableToVerify;
                                Console.WriteLine("License activation failed: UnableToVerify. " + error);
                                break;
                            case VerificationState.Verified:
                                Console.WriteLine("License successfully activated");
                                break;
                        }

                        // Checked after the switch so it overrides the state's code. For example,
                        // an Unverified result with this error prints both messages and exits with
                        // ReachedActivationLimit (9) instead of Unverified (7).
                        if (error == "License code has already been utilized")
                        {
                            Console.WriteLine("You reached license activation limit.\nPlease contact the support");
                            exitCode = ExitCode.ReachedActivationLimit;
                        }

                        sem.Release();
                    });
                }
                catch (Exception exception)
                {
                    Console.WriteLine("Failed to activate product", exception);
                    exitCode = ExitCode.UnableToActivate;
                    // Released here because a throw may leave the callback uncalled.
                    sem.Release();
                }
            });
            sem.WaitOne();
            return exitCode;
        }

        /// <summary>
        /// A missing directory counts as writeable; an existing one is checked by creating a
        /// randomly named file inside it.
        /// </summary>
        static bool IsLicenseDirectoryWriteable()
        {
            try
            {
                if (!Directory.Exists(LicenseDirectory))
                {
                    return true;
                }
                var tempFilename = Path.GetRandomFileName();
                var tempFilePath = Path.Combine(LicenseDirectory, tempFilename);
                // DeleteOnClose removes the file when the empty using block disposes the stream.
                // Any exception, such as access being denied, makes the method return false.
                using (File.Create(tempFilePath, 1, FileOptions.DeleteOnClose))
                {
                }

                return true;
            }
            catch (Exception exception)
            {
                Console.WriteLine("Failed to write to '" + LicenseDirectory + "'", exception);
                return false;
            }
        }
    }
}
