public partial class gameSystem {
    public System.Collections.IEnumerator coroutine_data_download(gameSystem.GameLib app)
    {
        // Base address for every file this coroutine fetches; the server file name is appended to
        // it directly.
        string url = "https://dl.example/apk_files/AD01290000/";// URL
        // Set by either timed fetch below once its deadline passes. A timeout in the first fetch
        // sends control to the failure branch, so the second fetch is only reached with the flag
        // still false.
        bool time_out_flg = false;// false
        {
            {
                // Local destination folder: storage_mode 1 selects sdcard_path and any other value
                // selects mem_path. File names are concatenated straight onto it with no separator
                // added.
                string path;// SDカードのデータ保存先
                // データを保存するディレクトリを取得
                if (storage_mode == 1) {
                    path = sdcard_path;
                } else {
                    path = mem_path;
                }
                // fname is the server name built from dl_fname, while local_fname always uses the
                // fixed "data" prefix. Saved files therefore keep the same local names whatever
                // the server prefix is.
                string fname, local_fname;// ファイル名のURL、ローカル保存ファイル名
                // A count above 1 in sub_download_file_tbl means the selected entry is served as
                // numbered pieces. In that case the parent hash file is fetched once, when the
                // piece index is 0, and then the hash for the current piece. The "{1, 2:d2}"
                // format zero-pads the entry number, so entry 3 becomes dl_fname + "03_hs.bin".
                if (sub_download_file_tbl[data_download_tbl[data_download_idx]] > 1)// サブファイル分割数チェック
                {
					// 親データのダウンロード
					if (data_download_sub_idx[data_download_tbl[data_download_idx]] == 0)
					{
						// ファイル名
						fname = string.Format("{0}{1, 2:d2}_hs.bin", dl_fname, data_download_tbl[data_download_idx]);
						// ローカル保存ファイル名
						local_fname = string.Format("{0}{1, 2:d2}_hs.bin", "data", data_download_tbl[data_download_idx]);
						// データロード開始
						using (UnityEngine.WWW www = new UnityEngine.WWW(url + fname))
						{
							// データロードが完了するまでループ
							yield return www;
							// エラーが無かった時、SD、メモリのどちらかに保存
							if (www.error == null)
							{
								// down_file_write sets data_download_end_flg to 1 on success or 3
								// on failure, and the check just after the using block relies on
								// that. A network error sets 2 instead and ends the coroutine.
								down_file_write(path + local_fname, www.bytes);
							}
							else
							{
								// ダウンロードチェック終了フラグセット(2:NG)
								data_download_end_flg = 2;
							}
						}
						// データロードが正常に終了した場合
						if (data_download_end_flg == 1)
						{
							// ダウンロードチェック終了フラグリセット(0:動作中)
							data_download_end_flg = 0;
						}
						// データロードがNGだった場合
						else
						{
							// 処理を抜ける
							yield break;
						}
					}
                    // ファイル名
                    fname = string.Format("X{0, 2:d2}{1}{2, 2:d2}_hs.bin", data_download_sub_tbl[data_download_tbl[data_download_idx], data_download_sub_idx[data_download_tbl[data_download_idx]]], dl_fname, data_download_tbl[data_download_idx]);
                    // ローカル保存ファイル名
                    local_fname = string.Format("X{0, 2:d2}{1}{2, 2:d2}_hs.bin", data_download_sub_tbl[data_download_tbl[data_download_idx], data_download_sub_idx[data_download_tbl[data_download_idx]]], "data", data_download_tbl[data_download_idx], "data", data_download_tbl[data_download_idx]);
                 } else {
                    // ファイル名
                    fname = string.Format("{0}{1, 2:d2}_hs.bin", dl_fname, data_download_tbl[data_download_idx]);
                    // ローカル保存ファイル名
                    local_fname = string.Format("{0}{1, 2:d2}_hs.bin", "data", data_download_tbl[data_download_idx]);
                }
                // Before the hash fetch: this fetch uses only the fixed 10-second deadline and is
                // not extended as bytes arrive.
                www_load_size = 0;// ロードしたサイズをリセット
                photon_www_time_out = System.DateTime.Now;// 現在の日付を取得
                // The deadline is wall-clock time 10 seconds from now; the loop compares it with
                // DateTime.Now on every frame.
                photon_www_time_out = photon_www_time_out.AddSeconds(10);// 10秒プラスした日付を通信のタイムアウトに格納
                // データロード開始
                using (UnityEngine.WWW www = new UnityEngine.WWW(url + fname))
                {
                    // データロードが完了するまでループ
                    while (!www.isDone && !time_out_flg)
                    {
                        // ロード時間がタイムアウト設定した時間を超えているか
                        if (System.DateTime.Compare(photon_www_time_out, System.DateTime.Now) < 0)
                        {
                            // タイムアウトフラグを立てる
                            time_out_flg = true;
                        }
                        // Yielding 0 resumes the coroutine on the next frame, so the request is
                        // polled once per frame until it finishes or times out.
                        yield return 0;
                    }
                
                    // エラーが無く、タイムアウトでは無かった時、SD、メモリのどちらかに保存
                    if (www.error == null && !time_out_flg)
                    {
                        // Saves the hash file. Only a successful write (flag 1) moves on to the
                        // data file; a write failure leaves flag 3 and takes the else branch that
                        // clears progress.
                        down_file_write(path + local_fname, www.bytes);
                        if (data_download_end_flg == 1)
                        {
                            // Flag 0 marks the data-file transfer as still running for whoever
                            // polls data_download_end_flg.
                            data_download_end_flg = 0;
                            // A piece is named "X" + two-digit piece number from
                            // data_download_sub_tbl + prefix + two-digit entry number + ".bin".
                            // For example, piece 2 of entry 5 is "X02" + dl_fname + "05.bin",
                            // matching its hash file without "_hs".
                            if (sub_download_file_tbl[data_download_tbl[data_download_idx]] > 1)
                            {
                                fname = string.Format("X{0, 2:d2}{1}{2, 2:d2}.bin", data_download_sub_tbl[data_download_tbl[data_download_idx], data_download_sub_idx[data_download_tbl[data_download_idx]]], dl_fname, data_download_tbl[data_download_idx]);
                                local_fname = string.Format("X{0, 2:d2}{1}{2, 2:d2}.bin", data_download_sub_tbl[data_download_tbl[data_download_idx], data_download_sub_idx[data_download_tbl[data_download_idx]]], "data", data_download_tbl[data_download_idx]);
                            }
                            else
                            {
                                // A whole file takes its extension from download_file_ext_tbl for
                                // the entry, e.g. dl_fname + "05." + extension.
                                fname = string.Format("{0}{1, 2:d2}.{2}", dl_fname, data_download_tbl[data_download_idx], download_file_ext_tbl[data_download_tbl[data_download_idx]]);
                                local_fname = string.Format("{0}{1, 2:d2}.{2}", "data", data_download_tbl[data_download_idx], download_file_ext_tbl[data_download_tbl[data_download_idx]]);
                            }
                            
                            www_load_size = 0;// ロードしたサイズをリセット
                            photon_www_time_out = System.DateTime.Now;// 現在の日付を取得
                            // Grants 10 seconds for the first bytes to arrive; inside the loop the
                            // deadline is shortened once data starts flowing.
                            photon_www_time_out = photon_www_time_out.AddSeconds(10);// 10秒プラスした日付を通信のタイムアウトに格納
                            // Stall timeout: whenever bytesDownloaded changes, the deadline moves
                            // to 1 second from that moment. If the first bytes arrive at 3 s the
                            // deadline becomes 4 s, and a gap of more than a second without new
                            // bytes then sets time_out_flg.
                            using (UnityEngine.WWW www_1 = new UnityEngine.WWW(url + fname))
                            {
                                // データロードが完了するまでループ
                                while (!www_1.isDone && !time_out_flg)
                                {
                                    // エラーが無かった時
                                    if (www_1.error == null)
                                    {
                                        // プログレスバーの値をセット
                                        data_download_progress_add = (short)(www_1.progress * 100);
                                        // ロード時間がタイムアウト設定した時間を超えているか
                                        if (System.DateTime.Compare(photon_www_time_out, System.DateTime.Now) < 0)
                                        {
                                            // タイムアウトフラグを立てる
                                            time_out_flg = true;
                                        }
                                        // ロードしたサイズとダウンロードしたサイズが違うか
                                        if (www_1.bytesDownloaded != www_load_size)
                                        {
                                            // ダウンロードしたサイズをセット
                                            www_load_size = www_1.bytesDownloaded;
                                            // 現在の日付を取得
                                            photon_www_time_out = System.DateTime.Now;
                                            // 1秒プラスした日付を通信のタイムアウトに格納
                                            photon_www_time_out = photon_www_time_out.AddSeconds(1);
                                        }
                                        // プログレスバーの値が最後と違うか
                                        if (data_download_progress_keep != www_1.progress)
                                        {
                                            // Remembers the last progress value and clears the
                                            // frame counter that coroutine_data_chk uses for its
                                            // own stall detection.
                                            data_download_progress_keep = www_1.progress;
                                            data_download_progress_time_out = 0;
                                        }
                                    } else {
                                        // Leaves the loop on a transfer error; the check after the
                                        // loop then reports flag 2.
                                        break;
                                    }
                                    yield return 0;
                                }
                                if (!time_out_flg && www_1.error == null)
                                {
                                    // Stores the final progress percentage once the loop ends
                                    // without error or timeout.
                                    data_download_progress_add = (short)(www_1.progress * 100);
                                }
                            
                                if (www_1.error == null && !time_out_flg)
                                {
                                    // Shows 100 percent and yields one frame, so the progress
                                    // display can update before the blocking file write.
                                    data_download_progress_add = 100;
                                    yield return 0;
                                    // Writes the data file; down_file_write reports 1 or 3 through
                                    // data_download_end_flg.
                                    down_file_write(path + local_fname, www_1.bytes);
                                } else {
                                    // Flag 2 means the data file failed to download or stalled;
                                    // the progress fields are cleared so the next attempt starts
                                    // from zero.
                                    data_download_end_flg = 2;
                                    data_download_progress_add = 0;
                                    data_download_progress_time_out = 0;
                                    data_download_progress_keep = 0;
                                }
                            }
                        } else {
                            // Flag 3 here means the hash file was downloaded but could not be
                            // written locally.
                            data_download_end_flg = 3;
                            data_download_progress_add = 0;
                            data_download_progress_time_out = 0;
                            data_download_progress_keep = 0;
                        }
                    } else {
                        // The hash fetch returned an error or passed its 10-second deadline.
                        data_download_end_flg = 2;
                        data_download_progress_add = 0;
                        data_download_progress_time_out = 0;
                        data_download_progress_keep = 0;
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Fetches the check file for data_download_idx, used directly rather than through
    /// data_download_tbl. A fetch that stalls or fails sets flag 2, and the bytes are accepted only
    /// when their length equals KEY_DIR_2. Accepted bytes go to ver_file_write, which compares them
    /// with the stored copy and sets data_download_end_flg to 1 or 3.
    /// </summary>
    public System.Collections.IEnumerator coroutine_data_chk(gameSystem.GameLib app)
    {
        string url = "https://dl.example/apk_files/AD01290000/";// URL
        // ファイル名
        string fname = string.Format("{0}{1, 2:d2}_hs.bin", dl_fname, data_download_idx);
        // ローカル保存ファイル名
        string local_fname = string.Format("{0}{1, 2:d2}_hs.bin", "data", data_download_idx);
        // Unlike the other fetches, the timeout here counts frames rather than wall-clock seconds.
        bool time_out_flg = false;
        // データロード開始
        using (UnityEngine.WWW www = new UnityEngine.WWW(url + fname))
        {
            // データロードが完了するまでループ
            while (!www.isDone && !time_out_flg)
            {
                // タイムアウト回数をカウント、エラーが無かった時
                if (www.error == null)
                {
                    // プログレスバーの値をセット
                    data_download_progress_add = (short)(www.progress * 100);
                    // プログレスバーの値が最後と違うか
                    if (data_download_progress_keep != www.progress)
                    {
                        data_download_progress_keep = www.progress;
                        // Any change in progress restarts the stall count. Only 300 consecutive
                        // frames with unchanged progress set time_out_flg.
                        data_download_progress_time_out = 0;
                    } else {
                        // タイムアウト回数を+1
                        data_download_progress_time_out++;
                        // タイムアウト回数が300回以上か
                        if (data_download_progress_time_out >= 300)
                        {
                            // タイムアウトフラグを立てる
                            time_out_flg = true;
                        }
                    }
                } else {
                    // Stops polling on an error, leaving time_out_flg false so the error is
                    // reported after the loop.
                    break;
                }
                yield return 0;
            }
        
            // タイムアウトでは無かった時
            if (!time_out_flg) {
                if (www.error == null)
                {
                    // Records the final percentage before waiting on the request object.
                    data_download_progress_add = (short)(www.progress * 100);
                }
                // Yielding the WWW object lets Unity resume the coroutine only once the request
                // has finished.
                yield return www;
            }
        
            // エラーが無く、タイムアウトでは無かった時、データをチェック
            if (www.error == null && !time_out_flg)
            {
                data_download_progress_add = 100;
                // Gives the 100-percent display one frame before the path lookup and file work.
                yield return 0;
                string path;// SD, Mem
                if (storage_mode == 1) {
                    path = sdcard_path;
                } else {
                    path = mem_path;
                }
                // A length other than KEY_DIR_2 is treated like a failed download: flag 2 and
                // nothing written.
                if (www.bytes.Length == KEY_DIR_2)
                {
                    // ver_file_write decides whether the local copy must be replaced and sets the
                    // end flag.
                    ver_file_write(path + local_fname, www.bytes);
                } else {
                    data_download_end_flg = 2;
                    data_download_progress_add = 0;
                    data_download_progress_time_out = 0;
                    data_download_progress_keep = 0;
                }
            } else {
                // Error or frame-count timeout: reports flag 2 and clears the progress fields.
                data_download_end_flg = 2;
                data_download_progress_add = 0;
                data_download_progress_time_out = 0;
                data_download_progress_keep = 0;
            }
        }
    }
    
    /// <summary>
    /// Downloads the file named by app.download_file_name as text into app.download_text, with a
    /// fixed 10-second deadline that is never extended. It sets data_download_end_flg to 1 on
    /// success or 2 on error or timeout; nothing is written to disk.
    /// </summary>
    public System.Collections.IEnumerator coroutine_ver_download(gameSystem.GameLib app)
    {
        string url = "https://dl.example/apk_files/AD01290000/";// URL
        bool time_out_flg = false;// false
        string fname = app.download_file_name;
        www_load_size = 0;// ロードしたサイズをリセット
        photon_www_time_out = System.DateTime.Now;// 現在の日付を取得
        // Deadline 10 seconds from the start; the loop below never moves it, so slow but steady
        // transfers also time out.
        photon_www_time_out = photon_www_time_out.AddSeconds(10);// 10秒プラスした日付を通信のタイムアウトに格納
        // データロード開始
        using (UnityEngine.WWW www = new UnityEngine.WWW(url + fname))
        {
            // データロードが完了するまでループ
            while (!www.isDone && !time_out_flg)
            {
                // ロード時間がタイムアウト設定した時間を超えているか
                if (System.DateTime.Compare(photon_www_time_out, System.DateTime.Now) < 0)
                {
                    // タイムアウトフラグを立てる
                    time_out_flg = true;
                }
                yield return 0;
            }
            // エラーが無く、タイムアウトでは無かった時
            if (www.error == null && !time_out_flg)
            {
                // The text is taken from the finished request before the flag is set to 1, so a
                // caller seeing 1 can read download_text.
                app.download_text = www.text;
                // ダウンロードチェック終了フラグセット(1:OK)
                data_download_end_flg = 1;
            } else {
                // Failure leaves download_text unchanged and clears the shared progress fields.
                data_download_end_flg = 2;
                data_download_progress_add = 0;
                data_download_progress_time_out = 0;
                data_download_progress_keep = 0;
            }
        }
    }
    
    /// <summary>
    /// Writes the whole byte array to path, replacing any existing file. The outcome is reported
    /// only through data_download_end_flg: 1 after a completed write, 3 if any exception is thrown.
    /// </summary>
    private void down_file_write(string path, byte[] data)
    {
        try {
            // WriteAllBytes creates or truncates the file, so a partial earlier copy is
            // overwritten.
            System.IO.File.WriteAllBytes(path, data);
            data_download_end_flg = 1;
        } catch (System.Exception e) {
            // エラーが起きた時
            data_download_end_flg = 3;
        }
    }
    
    /// <summary>
    /// Compares the downloaded check data with the local copy at path and writes the new bytes when
    /// they differ or the local copy cannot be read. A local file that matches the downloaded bytes
    /// over its whole length is left untouched. Flag 1 marks success, with or without a rewrite,
    /// and flag 3 a failed write.
    /// </summary>
    private void ver_file_write(string path, byte[] data)
    {
        byte[] read_dat = null;
        // ファイルを読み込んで、エラーが出なかった時、エラーが出た時ファイルを新規作成
        try {
            // ReadAllBytes throws if the file is missing or unreadable. read_dat then stays null,
            // which the catch uses to tell a missing file from a failed rewrite.
            read_dat = System.IO.File.ReadAllBytes(path);
            int i;// サーバー上ファイルチェックデータ比較用
            // ファイルのサイズ回数分ループ
            for(i=0; i<read_dat.Length; i++) {
                // サーバーのデータとファイルのデータが一致していない時
                if (!(i < KEY_DIR_2 && read_dat[i] == data[i])) {
                    // 9999 acts as a marker for a mismatch: a byte differs, or the local file has
                    // a byte at or past position KEY_DIR_2.
                    i = 9999;
                    break;
                }
            }
            // ダウンロードチェック終了フラグセット(1:OK)
            data_download_end_flg = 1;
            // サーバー上のデータハッシュとファイルのハッシュが違った時、ローカルファイルに保存
            if (i == 9999) {
                // Replaces the stale local copy with the downloaded bytes. An exception here
                // reaches the catch with read_dat set and gives flag 3.
                System.IO.File.WriteAllBytes(path, data);
            }
        } catch (System.Exception e) {
            // read_dat null means the read itself failed, so the file is created fresh. Otherwise
            // the failure came from the rewrite.
            if (read_dat == null) {
                // ファイルを新規作成して、エラーが出なかった時、エラーが出た時
                try {
                    System.IO.File.WriteAllBytes(path, data);// ローカルファイルに保存
                    // ダウンロードチェック終了フラグセット(1:OK)
                    data_download_end_flg = 1;
                } catch (System.Exception e2) {
                    // Creating the file also failed, reported as flag 3.
                    data_download_end_flg = 3;
                }
            } else {
                // エラーが起きた時
                data_download_end_flg = 3;
            }
        }
    }
    
    // ハッシュを比較する場合
    private bool chk_md5(string fname, string fname_hs)
    {
        // 正常に動作したらtrueにする
        bool ret_flg = false;
        // データファイル、ハッシュファイルがローカル上に存在しているか
        if (System.IO.File.Exists(fname) && System.IO.File.Exists(fname_hs)) {
            // ダウンロードしたデータハッシュチェックフラグ (0:チェックする、1:チェックせず終了)
            if (data_download_hash_chk_flg == 0) {
                // Hashing runs only when data_download_hash_chk_flg is 0. The MD5 of the data file
                // is compared with the leading bytes of the hash file, which must therefore hold
                // the raw 16-byte digest. A shorter hash file or any read error lands in the catch
                // and returns false.
                try {
                    // Index into the 16-byte digest; the loop stops at the first differing byte.
                    int j;// ハッシュファイルとローカルハッシュ比較用
                    // ローカルファイルを、バイト配列でファイルを読み込みます
                    byte[] read_dat = System.IO.File.ReadAllBytes(fname);
                    // ローカルハッシュファイルを、バイト配列でファイルを読み込みます
                    byte[] read_dat_hs = System.IO.File.ReadAllBytes(fname_hs);
                    // ローカルファイルのmd5を取得
                    using (System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider())
                    {
                        // ローカル用hashダイジェスト作成
                        var calc_digest = md5.ComputeHash(read_dat);
                        // Assumes a match until a digest byte differs.
                        ret_flg = true;
                        // ハッシュファイルのハッシュと比較する
                        for(j=0; j<calc_digest.Length; j++) {
                            // Only the first calc_digest.Length bytes of the hash file are
                            // compared; extra bytes are ignored.
                            if (read_dat_hs[j] != calc_digest[j]) {
                                ret_flg = false;
                                break;
                            }
                        }
                    }
                } catch(System.Exception e) {
                    // 何か例外が起こった時はハッシュチェックが出来なかったと判定し、「WEBから再取得するように」変更した。
                    ret_flg = false;
                }
            } else {
                // With checking turned off, the presence of both files alone counts as valid. If
                // either file is missing, the method returns false whatever the flag.
                ret_flg = true;
            }
        }

        // 正常値を返す
        return ret_flg;
    }

    // ダウンロードするファイル数の最大数を取得
    private int get_all_data_download_max()
    {
        int i;// 回数ループ用
        // Counts every file to transfer, with each split entry counted as its pieces instead of as
        // one file. For example, three entries where one is split into 4 pieces give 3 + 4 - 1 =
        // 6.
        int all_max = data_download_max;// ダウンロード最大数
        // ダウンロードする数回ループ
        for (i=0; i<data_download_max; i++) {
            // 現在ダウンロードしているファイルにサブファイルがあるかチェック
            if (sub_download_file_tbl[data_download_tbl[i]] > 1) {
                // サブファイル数をダウンロード最大数に加算
                all_max += data_download_sub_max[data_download_tbl[i]];
                // ダウンロードした親ファイル分減らす
                all_max--;
            }
        }
        // The total includes all data_download_max entries whether or not they have been
        // downloaded.
        return all_max;
    }
    
    // 現在ダウンロードしているファイルの状態を数値で取得
    private int get_all_data_download_idx(int mode)
    {
        // Progress count on the same scale as get_all_data_download_max: finished entries plus the
        // pieces already fetched of every split entry. With data_download_idx 1 and entry 1 split
        // with sub_idx 2, the result is 1 + 2 = 3.
        int i;// for文用
        // ダウンロードした数、ここにダウンロードしたサブファイルの数を足す
        int all_idx = data_download_idx;
        // ダウンロードする数回ループ
        for (i=0; i<data_download_max; i++) {
            // 現在ダウンロードしているファイルにサブファイルがあるかチェック
            if (sub_download_file_tbl[data_download_tbl[i]] > 1) {
                // 現在ダウンロードしているファイルのサブファイルダウンロード数を足す
                all_idx += data_download_sub_idx[data_download_tbl[i]];
            }
        }
        // 表示用フラグが1、親ファイルにサブファイルがあるチェック
        if (mode != 0 && sub_download_file_tbl[data_download_tbl[data_download_idx]] > 1) {
            // 現在のダウンロード数と現在ダウンロードしているファイルのサブファイル数が一緒
            if (data_download_sub_idx[data_download_tbl[data_download_idx]] >= data_download_sub_max[data_download_tbl[data_download_idx]]) {
                // サブファイルが一緒だった場合、一緒にダウンロードした親ファイル分減らす
                all_idx--;
            }
        }
        // When mode is non-zero and the current split entry has all its pieces, one is subtracted,
        // because its pieces already stand for that entry. With sub_idx equal to sub_max 4 and idx
        // 1, the result is 1 + 4 - 1 = 4.
        return all_idx;
    }
    
    // サブファイルのデータ作す
    private int sub_download_file_make(string str, int idx)
    {
        // Joins the pieces of entry idx, from "X00data" + idx + ".bin" up to the piece count in
        // sub_download_file_tbl, into "data" + idx + "." + extension in folder str. Returns 0 on
        // success; -1 on any failure, after deleting the partial output.
        int ret_flg = 0;// 処理が正常に終われたか (0:OK -1:NG)
        int i, sf_size;
        string save_fname, read_fname;
        System.IO.FileStream fs = null;
        System.IO.FileStream rs = null;
        // A single 1 MiB buffer is reused for every read, so pieces of any size are copied in
        // chunks.
        byte[] data = new byte[1024 * 1024];
        sf_size = sub_download_file_tbl[idx];
        save_fname = string.Format("{0}{1}{2, 2:d2}.{3}", str, "data", idx, download_file_ext_tbl[idx]);
        try {
            // FileMode.Create truncates an existing output, so the result holds only the pieces
            // joined in this call.
            fs = new System.IO.FileStream(save_fname, System.IO.FileMode.Create, System.IO.FileAccess.Write);
            int size;
            for (i=0; i<sub_download_file_tbl[idx]; i++) {
                // Piece numbers here run 0, 1, 2 … from the loop counter and are zero-padded to
                // two digits.
                read_fname = string.Format("{0}X{1, 2:d2}{2}{3, 2:d2}.bin", str, i, "data", idx);
                rs = System.IO.File.OpenRead(read_fname);
                // Read returns 0 only at the end of the piece; each chunk is written with its
                // actual size.
                while((size = rs.Read(data, 0, data.Length)) != 0){
                    fs.Write( data, 0, size );
                }
                rs.Close();
                rs.Dispose();
                // Nulled after closing so the finally block does not close the same stream a
                // second time.
                rs = null;
            }
        } catch(System.Exception e) {
            ret_flg = -1;
        } finally {
            // Runs on success and failure, so both streams are released before any deletion is
            // tried.
            if (fs != null) {
                fs.Close();
                fs.Dispose();
            }
            if (rs != null) {
                rs.Close();
                rs.Dispose();
            }
            // On failure the partly written output is removed, so no truncated joined file is left
            // behind.
            if (ret_flg != 0) {
                if (System.IO.File.Exists(save_fname)) {
                    try {
                        // A failed delete is ignored; -1 is still returned.
                        System.IO.File.Delete(save_fname);
                    } catch (System.Exception) {
                        // 無視
                    }
                }
            }
        }
        return ret_flg;
    }
    
    // サーバー上の各データバージョン（チェックサム）等別行で保存されてるテキストを取得
    private void ver_text_chk(string text)
    {
        // Parses lines of the form label=value,value into ver_data, one entry per line that has a
        // label. For example, "ver=１２,3" gives label "ver", value_cnt 2 and values 12 and 3.
        string line_str, head_str;
        int[] value_tbl = new int[USER_KEY_BUTTON_MAX];
        int v, i, n;
        System.Text.StringBuilder eng_text = new System.Text.StringBuilder();
        // Both markers must occur somewhere in the text, otherwise ver_data is left unchanged.
        // Lines before [START] or after [END] are still parsed; only the marker lines themselves
        // are skipped.
        if (text.IndexOf("[START]") >= 0 && text.IndexOf("[END]") >= 0) {
            System.IO.StringReader r = new System.IO.StringReader(text);
            try {
                // n is the next ver_data slot and advances only for lines that produced a label.
                n = 0;
                while(r.Peek() > -1)
                {
                    line_str = r.ReadLine();
                    if (line_str != "[START]" && line_str != "[END]")
                    {
                        head_str = string.Empty;
                        i = 0;
                        // Each line starts with an empty label, value count and text buffer.
                        eng_text.Length = 0;
                        for (v=0; v<line_str.Length; v++) {
                            char no = line_str[v];
                            // Full-width digits, letters, comma and equals sign are mapped to
                            // their ASCII forms, e.g. '５' becomes '5', so both widths parse alike.
                            if (no >= '０' && no <= '９') {
                                no = (char)(no - '０' + 48);
                            } else if (no >= 'Ａ' && no <= 'Ｚ') {
                                no = (char)(no - 'Ａ' + 65);
                            } else if (no >= 'ａ' && no <= 'ｚ') {
                                no = (char)(no - 'ａ' + 97);
                            } else if (no == '，') {
                                no = ',';
                            } else if (no == '＝') {
                                no = '=';
                            }
                            // Only ASCII letters, digits, ',' and '=' go further; every other
                            // character, including spaces, is dropped.
                            if ((no >= '0' && no <= '9') ||
                                (no >= 'A' && no <= 'Z') ||
                                (no >= 'a' && no <= 'z') ||
                                (no == ',' || no == '=')) {
                                // Before the first '=', characters collect into the label; the '='
                                // closes the label and clears the buffer for values.
                                if (head_str == string.Empty) {
                                    if (no != '=' && no != ' ') {
                                        eng_text.Append(no);
                                    } else if (no == '=') {
                                        head_str = eng_text.ToString();
                                        eng_text.Length = 0;
                                    }
                                } else {
                                    switch (no) {
                                    case ' ':
                                        break;
                                    case ',':
                                        break;
                                    default:
                                        switch (no) {
                                        case '\t':
                                            break;
                                        case '\r':
                                            break;
                                        default:
                                            switch (no) {
                                            case '\n':
                                                break;
                                            case '\0':
                                                break;
                                            default:
                                                // Letters and digits after the label are added to
                                                // the current value. continue skips the separator
                                                // check below.
                                                eng_text.Append(no);
                                                continue;
                                            }
                                            break;
                                        }
                                        break;
                                    }
                                    // A comma ends the current value and parses it.
                                    if (no == ',' || no == '\0' || no == '\n') {
                                        // At most USER_KEY_BUTTON_MAX values are kept per line;
                                        // later commas store nothing.
                                        if (i < USER_KEY_BUTTON_MAX) {
                                            try {
                                                value_tbl[i] = int.Parse(eng_text.ToString());
                                            } catch (System.Exception e) {
                                                // Text that is not a valid int, such as the empty
                                                // text in "1,,2", is stored as 0 but still counted.
                                                value_tbl[i] = 0;
                                            }
                                            i++;
                                            eng_text.Length = 0;
                                        }
                                    }
                                }
                            }
                        }
                        // Lines without '=' produce no entry and do not advance n.
                        if (head_str != string.Empty) {
                            // The last value has no trailing comma, so it is parsed here if any
                            // text remains.
                            if (eng_text.Length > 0 && i < USER_KEY_BUTTON_MAX) {
                                try {
                                    value_tbl[i] = int.Parse(eng_text.ToString());
                                } catch (System.Exception e) {
                                    value_tbl[i] = 0;
                                }
                                i++;
                            }
                            // ラベル名
                            ver_data[n].label = head_str;
                            // 正常に取れた値の数
                            ver_data[n].value_cnt = i;
                            // Only the value_cnt parsed values are copied; slots above that in
                            // ver_data[n].value keep their old contents.
                            for (v=0; v<i; v++) {
                                // 値を格納
                                ver_data[n].value[v] = value_tbl[v];
                            }
                            n++;
                        }
                    }
                }
            } finally {
                if (r != null) {
                    // The reader is closed even if an exception leaves the loop.
                    r.Close();
                }
            }
        }
    }
    
    private void get_kakin_event_flg(GameLib app)
    {
    }
    
    private void set_kakin_event_flg(GameLib app)
    {
    }
    
    
    // マップ画像開放
    public void map_img_free(gameSystem.GameLib app)
    {
        int i;// 回数ループ用
        
        // Records whether the gacha images are loaded (slot KEY_DIR_SHARP not -1), so map_img_set
        // can reload them after this release. A flag already at 1 is kept.
        if (app.gatya_img_load_flg != 1) {
            app.gatya_img_load_flg = 0;// ガチャ系の画像読み込んだか参照する初期化
            // ガチャチェック
            if (shared_data.all_img[KEY_DIR_SHARP] != -1) {
                app.gatya_img_load_flg = 1;// ガチャ系の画像読み込み済みフラグセット
            }
        }
        
        // Releases the map-screen image slots that map_img_set loads in its IMG_MAP_SET_JYOU step.
        image_delete(app, KEY_DIR_25);
        image_delete(app, 60);
        image_delete(app, 59);
        image_delete(app, KEY_DIR_17);
        image_delete(app, KEY_DIR_SHARP);
        image_delete(app, 58);
        image_delete(app, KEY_DIR_ANA_ALL3);
        image_delete(app, KEY_DIR_30);
        image_delete(app, KEY_DIR_ANA_ALL4);
        image_delete(app, KEY_DIR_24);
        // ショップ開放
        if (app.gamPha == KEY_DIR_SC_DN) {
            // Shop images are released only in phase KEY_DIR_SC_DN, the same phase in which
            // map_img_set loads them.
            app_image_delate(app);
        }

        image_delete(app, KEY_DIR_21);
        image_delete(app, KEY_DIR_22);
        image_delete(app, KEY_DIR_MENU);
        image_delete(app, KEY_DIR_ASTER);
        image_delete(app, KEY_SENSOR_INIT);
        image_delete(app, KEY_DIR_ALL);
        image_delete(app, KEY_DIR_MAX);
        // Chapter and map images are released only in phases KEY_DIR_SC_DN and KEY_DIR_27. Slots 1
        // and 2 go only in phase KEY_DIR_27 or when chapter scr_hensu[299] is at most 1.
        if (app.gamPha == KEY_DIR_SC_DN || app.gamPha == KEY_DIR_27) {
            image_delete(app, 0);
            image_delete(app, KEY_DIR_SC_UP);
            image_delete(app, KEY_DIR_SC_DN);
            image_delete(app, KEY_DIR_1);
            image_delete(app, 11);
            image_delete(app, KEY_DIR_MOVE);
            image_delete(app, KEY_DIR_ANA_ALL2);
            image_delete(app, KEY_DIR_ANA_ALL);
            image_delete(app, 57);
            if (app.gamPha == KEY_DIR_27 || app.scr_hensu[299] <= 1) {
                image_delete(app, 1);
                image_delete(app, 2);
            }
        }

        for (i=0; i<1; i++) {
            // Unloads the font asset and clears tex_tbl[299], the texture slot map_img_set fills
            // from that font's material.
            UnityEngine.Resources.UnloadAsset(tex_font_res[i]);
            tex_font_res[i] = null;
            tex_tbl[299 + i] = null;
        }

        // ガベコレし、キャッシュなどをクリア
        System.GC.Collect();
        // Collecting, waiting for finalizers and collecting again frees objects released by
        // finalizers, before UnloadUnusedAssets drops assets no longer referenced.
        System.GC.WaitForPendingFinalizers();
        System.GC.Collect();
        UnityEngine.Resources.UnloadUnusedAssets();
    }
    
    // マップ画像パターン(ページ)に合わせて、画像をセットする
    // 戻り値が1の時はロードが終了した
    public int map_img_set(gameSystem.GameLib app)
    {
        // Performs the one loading step chosen by map_img_set_cnt: font, the shared map sprites,
        // or the chapter-dependent images. Returns 1 when that step has run. A count matching none
        // of the three returns 0, until ten such calls in a row force a 1.
        int i;// 回数ループ用
        int ret_flg = 0;// 正常値が取れたか (0:ファイル読み込み失敗 1:ファイル読み込み成功)
		if (map_img_set_cnt == Glb.Def.IMG_MAP_SET_FONT) {
			// フォント
			for (i=0; i<1; i++) {
                // Loads "font/ume-tgc5_0" from Resources and stores its material texture in
                // tex_tbl[299], the slot map_img_free clears.
                tex_font_res[i] = UnityEngine.Resources.Load("font/ume-tgc5_" + i) as UnityEngine.Font;
                tex_tbl[299 + i] = (UnityEngine.Texture2D)tex_font_res[i].material.mainTexture;
            }
            ret_flg = 1;
        } else if (map_img_set_cnt == Glb.Def.IMG_MAP_SET_JYOU) {
            // スプライト作成
            image_ptn_set_name_png(app,
                "set", KEY_DIR_ANA_ALL3,
                sys00_ptn, 0, 6, KEY_ALL_WORK_IDX);
            // スプライト作成
            image_ptn_set_name_png(app,
                "set", KEY_DIR_30,
                sys01_ptn, 379, 5, KEY_ALL_WORK_IDX);
            // スプライト作成
            image_ptn_set_name_png(app,
                "set", KEY_DIR_17,
                sys05_ptn, 422, KEY_DIR_5, KEY_ALL_WORK_IDX);

            // The gacha sprites are reloaded only when map_img_free found them loaded; the flag is
            // then cleared.
            if (app.gatya_img_load_flg != 0) {
                // スプライト作成
                image_ptn_set_name_png(app,
                    "set", KEY_DIR_SHARP,
                    sys03_ptn, 412, KEY_DIR_6, KEY_ALL_WORK_IDX);
                // スプライト作成
                image_ptn_set_name_png(app,
                    "set", 58,
                    sys04_ptn, 415, KEY_DIR_12, KEY_ALL_WORK_IDX);
                app.gatya_img_load_flg = 0;// ガチャ系の画像読み込んだか参照する初期化
            }

            // スプライト作成
            image_ptn_set_name_png(app,
                "set", 59,
                sys06_ptn, 423, KEY_DIR_7, KEY_ALL_WORK_IDX);
            // スプライト作成
            image_ptn_set_name_png(app,
                "set", 61,
                sys08_ptn, 568, KEY_DIR_13, KEY_ALL_WORK_IDX);
            // スプライト作成
            image_ptn_set_name_png(app,
                "set", 60,
                sys07_ptn, 447, KEY_DIR_10, KEY_ALL_WORK_IDX);
            // スプライト作成
            image_ptn_set_name_png(app,
                "set", KEY_DIR_ANA_ALL4,
                null, -1, KEY_DIR_9, KEY_ALL_WORK_IDX);
            // スプライト作成
            image_ptn_set_name_png(app,
                "set", KEY_DIR_24,
                null, -1, 9, KEY_ALL_WORK_IDX);
            // スプライト作成
            image_ptn_set_name_png(app,
                "set1", KEY_DIR_25,
                null, -1, KEY_DIR_11, KEY_ALL_WORK_IDX);
            // ショップ読み込み
            if (app.gamPha == KEY_DIR_SC_DN) {
                // Shop images are loaded only in phase KEY_DIR_SC_DN, matching the release in
                // map_img_free.
                app_image_load();
            }
            menu_bup_img_set(app); // メニューパーツ

            ret_flg = 1;
        } else if (map_img_set_cnt == Glb.Def.IMG_MAP_SET_HIJYOU) {
            // scr_hensu[299] selects the chapter, and scr_hensu[300] is passed along with it to
            // the palette setup.
            if (app.gamPha == KEY_DIR_SC_DN || app.gamPha == KEY_DIR_27) {
                // チャプター
                map_chr_img_set(app, app.scr_hensu[299]);
                // Chapter values below 1 select the KEY_DIR_18 font set; all others use
                // USER_KEY_BUTTON_MAX.
                if (app.scr_hensu[299] <= 1 && app.scr_hensu[299] != 1) {
                    char_font_set(app, KEY_DIR_18);
                } else {
                    char_font_set(app, USER_KEY_BUTTON_MAX);
                }
                // パレット
                gctrl_map_png_set(app,
                    app.scr_hensu[299], app.scr_hensu[300]);

                if (app.gamPha == KEY_DIR_27) {
                    // The world map goes into slot 1 in phase KEY_DIR_27, or in other phases when
                    // the chapter is at most 1, the same cases in which map_img_free releases slot
                    // 1.
                    image_ptn_set_name_png(app,
                        "set", 1,
                        worldmap_ptn, 618, 11, KEY_ALL_WORK_IDX);
                } else if (app.scr_hensu[299] <= 1) {
                    image_ptn_set_name_png(app,
                        "set", 1,
                        worldmap_ptn, 618, 11, KEY_ALL_WORK_IDX);
                }
            }

            ret_flg = 1;
        }

        // ガベコレし、キャッシュなどをクリア
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        System.GC.Collect();
        // As in map_img_free: double collection around pending finalizers, then unloading
        // unreferenced assets.
        UnityEngine.Resources.UnloadUnusedAssets();

        if (ret_flg == 0) {
            // Counts consecutive calls that loaded nothing. The tenth one resets the count and
            // returns 1, so an unmatched step still ends.
            app.reset_cnt++;
            if (app.reset_cnt >= 10) {
                app.reset_cnt = 0;
                ret_flg = 1;
            }
        } else {
            // Any successful step clears the failure count.
            app.reset_cnt = 0;
        }

        return ret_flg;
    }
    
    private int check_free_size(gameSystem.GameLib app, int size)
    {
        // Reports 1 whatever size is passed.
        return 1;
    }
    
    private void clip_display(gameSystem.GameLib app, int x, int y, int wh, int ht)
    {
    }
    
    private void reset_clip_display(gameSystem.GameLib app)
    {
    }
    
    private int file_free_size(gameSystem.GameLib app) {
        // Reports 1 without inspecting storage.
        return 1;
    }
    
    private void _paint_err(gameSystem.GameLib app)
    {
    }
    
    private void icade_config_init(gameSystem.GameLib app)
    {
        app.sftKeyChg = 3;
        app.sftKeyChg2 = 0;
        app.selOption = 0;
        // -1 marks the settings screen as not yet opened, so icade_config_ctrl loads the stored
        // choice on its first frame.
        shared_data._selNum = -1;

        icade_active = true;
    }
    
    private void icade_config_ctrl(gameSystem.GameLib app)
    {
        // Runs once per frame on the iCade settings screen: it draws the title, frame and three
        // option rows, syncs the cursor with the stored settings and saves every change. Soft key
        // 1 leaves for phase KEY_DIR_3.
        shared_data.key_spr_not_draw = 0;

        int sx, sy, ax, ay;
        int x, y, w, h;
        // Colors are packed as 0xRRGGBB; this one is white.
        __setColor(app, (255 << 16 | 255 << 8 | 255));
        if (japan) {
            drawString_sub(app, "iCade 設定", screen_width / 2, KEY_DIR_10, 1);
        } else {
            drawString_sub(app, "iCade Setting", screen_width / 2, KEY_DIR_10, 1);
        }
        x = KEY_DIR_2;
        y = 80;
        w = 608;
        // The frame is sized for six rows of 40 pixels.
        h = (40 * 6);
        // リストフレーム背景
        window_draw3(app, x, y, w, h, 8); // 窓背景(透過半固定)
        
        
        if (shared_data.menu_select_flg != 0) {
            // 他の所で一位タップするまでは押したままになる(DLPanelを消したり作ったりする為)
            shared_data.menu_select_flg = 0;
        }
        
        int KEY_LOOP, ij;
        int opt_up = 0;
        int KEY_SY;
        int KEY_MAX = 3;
        // On the first frame the stored selOption is taken over, and opt_up 1 makes the code below
        // place the cursor on the saved value.
        if (shared_data._selNum == -1) { // 初回は値ゲット
            shared_data._selNum = app.selOption;
            opt_up = 1;
            check_dem_key_csr_pos_set(shared_data._selNum, 0 - 1);
        }
        
        if (opt_up == 0) {
            icade_opt_chk(icade_opt_idx_cnt, icade_opt_syssave_idx, icade_opt_typ_tbl);
            // After icade_opt_chk, a _selNum that differs from selOption counts as a user change:
            // opt_up 2 and a sound.
            if (app.selOption != shared_data._selNum) {
                opt_up = 2;
                snd_req_sub(app, KEY_DIR_10, 1);
            }
        }
        app.selOption = shared_data._selNum;
        
        int syssave_idx;

        int sys_save_idx = 101;
        // Converts the flat selOption into row, setting index and choice within the row before the
        // setting is read or written.
        selOpt_selOptNum_set(app, app.selOption, sys_save_idx, icade_opt_idx_cnt, icade_opt_syssave_idx);
        
        if (opt_up != 0) {
            syssave_idx = icade_opt_typ_tbl[app.selOptIdx];
            if (opt_up == 1) {
                switch (syssave_idx) {
                case 0: // チェック
                    // For ON/OFF rows the saved value (0 or 1) is added, so the cursor opens on
                    // the stored choice. Row start 0 with stored 1 puts the cursor on ON.
                    app.selOption += app.sys_save[sys_save_idx + app.selOpt];
                    break;
                case 1: // 値入力だが、設定値では無い場合
                    break;
                }
                shared_data._selNum = app.selOption;
                selOpt_selOptNum_set(app, app.selOption, sys_save_idx, icade_opt_idx_cnt, icade_opt_syssave_idx);
            } else {
                switch (syssave_idx) {
                case 0: // チェック
                    // Stores the chosen slot, 0 for OFF and 1 for ON, in sys_save at 101 + selOpt;
                    // data_idx_save then persists the array.
                    app.sys_save[sys_save_idx + app.selOpt] = (sbyte)(app.selOptNum);
                    break;
                case 1: // 値入力だが、設定値では無い場合
                    // 何もしない
                    break;
                }
                data_idx_save(app, app.sys_save, 0, 0, SYS_KEY_BUTTON_ON);
            }
            // The cursor is repositioned after both first-frame loading and user changes.
            check_dem_key_csr_pos_set(shared_data._selNum, 0 - 1);
        }
        
        int KEY_IXD = 0;
        KEY_SY = 0;
        sx = KEY_DIR_SHARP;
        sy = 112;
        ay = 30;

        for (KEY_LOOP=0; KEY_LOOP<KEY_MAX; KEY_LOOP++) { // icade_opt_str 見出し
            // Current stored value of the row, used to dim the unchosen button or pick the button
            // name.
            int opt_val = app.sys_save[(int)icade_opt_syssave_idx[KEY_LOOP]];
            // ボタンタイプ名
            __setColor(app, (0xFC << 16 | 0xFF << 8 | 0x00));
            if (japan) {
                drawString(icade_opt_str[KEY_LOOP], sx, sy, (-1), 1);
            } else {
                drawString(eng_icade_opt_str[KEY_LOOP], sx, sy, (-1), 1);
            }
            
            // 選択状況
            for (ij=0; ij<icade_opt_idx_cnt[KEY_LOOP]; ij++) {
                int fnt_col = 100;
                switch (icade_opt_typ_tbl[KEY_LOOP]) {
                case 0: // チェック
                    ax = 128;
                    // ON/OFF buttons are 100 pixels wide and 128 apart starting 300 pixels right
                    // of the label; ax becomes the text center.
                    x = sx + 300 + (ax * ij);
                    y = sy - KEY_DIR_2;
                    w = 100;
                    h = ay +  30;
                    ax = x + (w / 2);
                
                    KEY_SY = 11;
                    // 選択色
                    __setColor(app, (255 << 16 | 255 << 8 | 255));
                    // The button under the cursor gets the highlight color.
                    if (check_dim_key_csr_x == ij && check_dim_key_csr_y == KEY_LOOP) {
                        fnt_col = icade_col_par_get();
                        __setColor(app, icade_fnt_col_get());
                    }
                
                    // 文字
                    if (ij == 0) { // OFF
                        // The state that is not active is drawn grey, so the saved choice stands
                        // out.
                        if (opt_val != 0) {
                            // 暗くして選ばれたことが分かりやすく
                            __setColor(app, ((128) << 16 | (128) << 8 | (128)));
                        }
                        drawString_sub(app, "OFF", ax / 1, sy, 1);
                    } else { // ON
                        if (opt_val == 0) {
                            // 暗くして選ばれたことが分かりやすく
                            __setColor(app, ((128) << 16 | (128) << 8 | (128)));
                        }
                        drawString_sub(app, "ON", ax / 1, sy, 1);
                    }
                    break;
                case 1: // 値入力だが、設定値では無い場合
                    x = sx + 300;
                    y = sy - KEY_DIR_2;
                    w = 228;
                    h = ay +  30;
                    ax = x + (w / 2);
                    KEY_SY = KEY_DIR_SC_UP;
                    // 選択色
                    __setColor(app, (255 << 16 | 255 << 8 | 255));
                    if (check_dim_key_csr_x == ij && check_dim_key_csr_y == KEY_LOOP) {
                        __setColor(app, icade_fnt_col_get());
                    }
                    // Values 4 to 11 map to entries 0 to 7 of the button name tables; other values
                    // draw no text.
                    if (opt_val >= 4 && opt_val <= 11) {
                        if (japan) {
                            drawString_sub(app, icade_opt_btn_str[opt_val - 4], ax / 1, sy, 1);
                        } else {
                            drawString_sub(app, eng_icade_opt_btn_str[opt_val - 4], ax / 1, sy, 1);
                        }
                    }
                    break;
                }
                sys_key_req_num_tag(KEY_IXD, KEY_SY);
                // Each drawn button registers touch key 14 + KEY_IXD, numbered in drawing order
                // across all rows.
                sys_key_req(14 + KEY_IXD, x, y, w, h, 1, 1); // スプライトキーセット
                KEY_IXD++;
            }
            
            // Rows are placed 60 pixels apart (ay + 30).
            sy += ay + 30;// 次
        }

        menu_ckpt_item_draw(app, 0, 8, KEY_DIR_4, 2, 0, 8);

        // ダイアログ
        if ((app.joyTrg & _KEY_DIR_SOFT1) != 0) {
            snd_req_sub(app, KEY_DIR_11, 1);
            app.selOption = app.selOpt = 0;
            app.gamPha = KEY_DIR_3;
            // Leaving the screen applies the first setting, sys_save[101], to icade_active.
            if (app.sys_save[101] != 0) {
                icade_active = true;
            } else {
                icade_active = false;
            }
        }
    }
    
    private void selOpt_selOptNum_set(gameSystem.GameLib app, int selOption, int bseidx, sbyte[] idx_cnt_tbl, sbyte[] syssave_idx_tbl)
    {
        // Maps a flat choice index onto rows whose sizes are listed in idx_cnt_tbl. With sizes 2,
        // 2, 1 and selOption 3: row 0 covers 0–1, row 1 covers 2–3, giving selOptIdx 1 and
        // selOptNum 1. selOption must be below the sum of the sizes.
        int IDX = 0;
        int ic, idx_down;
        
        ic = idx_down = 0;
        while(true) {
            ic = idx_cnt_tbl[IDX];
            if (selOption < idx_down + ic) {
                break;
            }
            idx_down += ic;
            IDX++;
        }
        int SYSSAVE_IDX = syssave_idx_tbl[IDX];
        
        app.selOptIdx = IDX;
        // selOpt is the row's sys_save index made relative to bseidx, so callers add bseidx back
        // to reach the stored value.
        app.selOpt = SYSSAVE_IDX - bseidx;
        app.selOptNum = selOption - idx_down;
    }
    
    // 現在の日時をscr_hensu[3210+ueki_idx]以降に保存する
    private void set_ueki_time(gameSystem.GameLib app, int ueki_idx)
    {
        // The six fields lie in six blocks of three, starting at 3210, 3213, …, 3225, with
        // ueki_idx as the offset into each block. Valid indexes are therefore 0 to 2.
        System.DateTime ret = System.DateTime.UtcNow; // 接続先によって時間がバラバラにならぬようUTCを使っている
        app.scr_hensu[3210+ueki_idx] = (short)ret.Year;
        app.scr_hensu[3213+ueki_idx] = (short)ret.Month;
        app.scr_hensu[3216+ueki_idx] = (short)ret.Day;
        app.scr_hensu[3219+ueki_idx] = (short)ret.Hour;
        app.scr_hensu[3222+ueki_idx] = (short)ret.Minute;
        app.scr_hensu[3225+ueki_idx] = (short)ret.Second;
    }
    
    // セット日の+1日目から利用可能
    private void use_seichouzai(gameSystem.GameLib app, int ueki_idx)
    {
        System.DateTime ret; // セット日の+1日目から利用可能
        // Rebuilds the stored time; a stored month or day of 0 would make the DateTime constructor
        // throw.
        ret = new System.DateTime(app.scr_hensu[3210+ueki_idx], app.scr_hensu[3213+ueki_idx], app.scr_hensu[3216+ueki_idx], app.scr_hensu[3219+ueki_idx], app.scr_hensu[3222+ueki_idx], app.scr_hensu[3225+ueki_idx]);
        // Moving the stored time back one day makes one more day appear to have passed. DateTime
        // handles rollovers, so the first of a month becomes the last day of the previous month.
        ret = ret.AddDays(-1);
        app.scr_hensu[3210+ueki_idx] = (short)ret.Year;
        app.scr_hensu[3213+ueki_idx] = (short)ret.Month;
        app.scr_hensu[3216+ueki_idx] = (short)ret.Day;
        app.scr_hensu[3219+ueki_idx] = (short)ret.Hour;
        app.scr_hensu[3222+ueki_idx] = (short)ret.Minute;
        app.scr_hensu[3225+ueki_idx] = (short)ret.Second;
    }
    
    public void ueki_time_reset_chk(gameSystem.GameLib app)
    {
        int i;
        System.TimeSpan check_time;
        // Current time in UTC, matching the UTC times written by set_ueki_time.
        System.DateTime get_dt2 = System.DateTime.UtcNow;
        System.DateTime set_dt2;
        for(i=0; i<3; i++) {
            // Only slots whose scr_hensu[3201 + i] is 999 or more have their time checked.
            if (app.scr_hensu[3201+i] >= 999) {
                set_dt2 = new System.DateTime(app.scr_hensu[3210+i], app.scr_hensu[3213+i], app.scr_hensu[3216+i], app.scr_hensu[3219+i], app.scr_hensu[3222+i], app.scr_hensu[3225+i]);
                check_time = get_dt2 - set_dt2;
                // A stored time later than now gives a negative difference and is reset to the
                // current time.
                if (check_time.TotalSeconds < 0) {
                    set_ueki_time(app, i);
                }
            }
        }
    }
}
