/*
 * Stores JSON event records as encrypted lines in a file under persistentDataPath and uploads them
 * in batches. saveData wraps a type and data object and appends it from a new thread. sendData
 * reads every line on a BackgroundWorker. The completion callback then queues a coroutine through
 * DoOnMainThread, and that coroutine posts the batch and truncates the file on success. A single
 * one-permit semaphore serializes all file work; during a send the reader takes it and it is
 * released only after failure or truncation, so no append can land between reading and clearing
 * the file.
 */
using UnityEngine;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Text;
using System.Security.Cryptography;

public class DBManager : MonoBehaviour {
	private static int saveDbIndex;
	private static int startDbIndex;
	private static string suffix;

	private static string saveDbIndexStr;
	private static string startDbIndexStr;

	/// <summary>
	/// Set in Awake; until then saveData and sendData do nothing.
	/// </summary>
	private static DBManager instance = null;
	/// <summary>
	/// Each path that takes the single permit must release it exactly once, or every later file
	/// operation blocks.
	/// </summary>
	private static Semaphore semaphore;

	//Encriptation Key
	private static string key = "REPLACE_WITH_KEY";

	private string fileName;
	//max size of the file (in bytes)
	private float sizeLimit;

	/// <summary>
	/// Filled by the background reader and consumed by the upload coroutine while the semaphore is
	/// still held.
	/// </summary>
	private JSONObject content;


	void Awake(){
		saveDbIndexStr = "saveDbIndex";
		startDbIndexStr = "startDbIndex";
		
		saveDbIndex = PlayerPrefs.GetInt(saveDbIndexStr, 0);
		
		startDbIndex = PlayerPrefs.GetInt(startDbIndexStr, 0);
		
		suffix = "db_";
		//create the semaphore, that allow a thread to acces the critical condition only one time a time
		semaphore = new Semaphore(1, 1);		
		
		//create the file if it is not already present
		fileName = Application.persistentDataPath + "/logData.db";
		FileInfo sourceFile = new FileInfo(fileName);
		if(!sourceFile.Exists){
			Thread t =  new Thread(this.createFile);
			t.Start();
		}

		// 10 · 1024² = 10,485,760 bytes. The length is checked before each append, so the file can
		// pass the limit by one record, after which new records are dropped.
		sizeLimit = 10 * Mathf.Pow(1024, 2);
		
		instance = this;
		DontDestroyOnLoad(transform.gameObject);
	}
	
	public static void saveData(string type, JSONObject data){
		if (instance){
			JSONObject jObj = createJSONObject(type, data);
			Thread t =  new Thread(instance.insertDataF);
			// Each record gets its own thread, so the order of appends follows semaphore
			// acquisition rather than call order.
			t.Start(jObj.ToString());
		}
	}
	private static JSONObject createJSONObject(string type, JSONObject data){
		JSONObject obj = new JSONObject(JSONObject.Type.OBJECT);
		obj.AddField("type", type);
		obj.AddField("data", data);
		return obj;
	}
	
	//thread function
	private void createFile(){
		//wait until the resource is available
		semaphore.WaitOne();
		try{
			//inside critical partition
			StreamWriter writer = new StreamWriter(fileName, false);
			writer.Dispose();
			semaphore.Release();
		}catch(System.Exception e){
			semaphore.Release();
		}
	}
	
	//thread function
	private void insertDataF(object data){
		string dataString = (string) data;
		//wait until the resource is available
		semaphore.WaitOne();
		try{
			//inside critical partition
			FileInfo sourceFile = new FileInfo(fileName);
			if(sourceFile.Length <= sizeLimit){
				StreamWriter writer = new StreamWriter(fileName, true);
				
				// Encrypt returns the input unchanged if encryption fails, so such a line is
				// stored in plain text.
				string jsonString = Encrypt(dataString, key);
				
				writer.WriteLine(jsonString);
				writer.Dispose();
			}
			
			semaphore.Release();
		}catch(System.Exception e){
			semaphore.Release();
		}
	}

	private static void insertDataPP(string data){
		// Keys are the prefix plus a running index; for example, with index 3 the data goes under
		// "db_3" and 4 is then persisted as the next index.
		PlayerPrefs.SetString(suffix + "" + saveDbIndex, data);
		saveDbIndex++;
		
		PlayerPrefs.SetInt(saveDbIndexStr, saveDbIndex);
		PlayerPrefs.Save();
	}

	//public function
	public static void sendData(){
		if (instance){
			BackgroundWorker bw = new BackgroundWorker();
			
			bw.DoWork += instance.getDataFromFile;
			bw.RunWorkerCompleted += instance.endWork;
			
			bw.RunWorkerAsync();
		}
	}
	//background function
	private void getDataFromFile(object sender, DoWorkEventArgs e){
		//wait until the resource is available
		semaphore.WaitOne();
		//inside critical partition
		content = new JSONObject(JSONObject.Type.OBJECT);
		
		// The semaphore is intentionally not released here; endWork releases it on error,
		// otherwise the upload path does.
		StreamReader reader = new StreamReader(fileName);
		
		string line;
		while((line = reader.ReadLine()) != null){
			// Decrypt returns the line unchanged on failure, so plain-text lines still parse;
			// records that parse as NULL are skipped.
			string jsonString = Decrypt(line, key);
			
			JSONObject obj = new JSONObject(jsonString);
			if (obj.type != JSONObject.Type.NULL)
				content.Add(obj);
		}

		reader.Dispose();
	}
	//callback function
	private void endWork(object sender, RunWorkerCompletedEventArgs e){
		// StartCoroutine must run on the main thread, so the upload is queued rather than started
		// from the worker callback.
		if (e.Error == null && !e.Cancelled){
			DoOnMainThread.ExecuteOnMainThread.Enqueue(() => {
				StartCoroutine(sendDataRoutine());
			});
		}
		else {
			semaphore.Release();
		}
	}
	//thread function
	private void removeDataFromFile(){
		//with false overwrites the file, resetting it.
		try{
			StreamWriter writer = new StreamWriter(fileName, false);
			writer.Dispose();
			semaphore.Release();
		}catch(System.Exception e){
			semaphore.Release();
		}
	}

	//coroutine
	IEnumerator sendDataRoutine(){

		int initialSaveDbIndex = saveDbIndex;
		WWWForm form = new WWWForm();
		form.AddField("request", "send");
		form.AddField("data", content.ToString());
		
		Dictionary<string, string> headers = new Dictionary<string,string>();
		string authorization = "Basic " + System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("USERNAME:PASSWORD"));
		headers.Add ("Authorization", authorization);

		byte[] rawData = form.data;
		string address = "https://data.example/prepareforimpact/prepare_app.php";
		WWW www = new WWW(address, rawData, headers);
		yield return www;
		
		// The file is cleared only after a successful post, so a failed upload leaves the records
		// for the next sendData.
		if (string.IsNullOrEmpty(www.error)){
			Thread t =  new Thread(this.removeDataFromFile);
			t.Start();
			
		} else {
			semaphore.Release();
		}	
	}

	/// <summary>
	/// Triple DES in ECB mode with PKCS7 padding, using the UTF-8 bytes of the key and producing
	/// Base64; any exception makes it return the input as is.
	/// </summary>
	private string Encrypt(string input, string key){
		try{
			byte[] inputArray = UTF8Encoding.UTF8.GetBytes(input);
			TripleDESCryptoServiceProvider tripleDES = new TripleDESCryptoServiceProvider();
			tripleDES.Key = UTF8Encoding.UTF8.GetBytes(key);
			tripleDES.Mode = CipherMode.ECB;
			tripleDES.Padding = PaddingMode.PKCS7;
			ICryptoTransform cTransform = tripleDES.CreateEncryptor();
			byte[] resultArray = cTransform.TransformFinalBlock(inputArray, 0, inputArray.Length);
			tripleDES.Clear();
			return System.Convert.ToBase64String(resultArray, 0, resultArray.Length);
			
		} catch(System.Exception e){
			return input;
		}
	}
	
	private string Decrypt(string input, string key){
		try{
			// Input that is not valid Base64, such as a plain-text line, throws here and is
			// returned unchanged.
			byte[] inputArray = System.Convert.FromBase64String(input);
			TripleDESCryptoServiceProvider tripleDES = new TripleDESCryptoServiceProvider();
			tripleDES.Key = UTF8Encoding.UTF8.GetBytes(key);
			tripleDES.Mode = CipherMode.ECB;
			tripleDES.Padding = PaddingMode.PKCS7;
			ICryptoTransform cTransform = tripleDES.CreateDecryptor();
			byte[] resultArray = cTransform.TransformFinalBlock(inputArray, 0, inputArray.Length);
			tripleDES.Clear();
			return UTF8Encoding.UTF8.GetString(resultArray);
		} catch(System.Exception e){
			return input;
		}
	}
	
	void OnApplicationPause(bool pauseStatus) {
		// On resume, the instance is restored if it was cleared, so the static entry points work
		// again.
		if (!pauseStatus)
		{
			if (instance == null)
			{
				instance = this;
			}
		}
	}
	
}
