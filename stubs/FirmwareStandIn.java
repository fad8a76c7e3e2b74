// Stand-in (stubs/) for the lists host and the firmware service, which can't be had here. It serves on
// 127.0.0.1 what it computes at start from a catalogue folder (its layout is in the README):
//   /lists/devices.xml        the device tree: the catalogue's devices.xml
//   /lists/MODEL.xml          a model's CDA list: MODEL/cdas.xml
//   /ns/search?model=M&cda=C  the CDA's releases, as a serialized ServiceSearchResult
//   /ns/common/1/file/...     the firmware files: each gzipped, encrypted (the cipher of the program's
//                             DecryptStream) and split into parts of the release's chunk size; 403 for a
//                             token other than ServiceToken's, 404 for a file the release lists as missing
// Usage: java -cp OUT FirmwareStandIn CATALOGUE PORT [KB_PER_SECOND]
// The optional rate slows the service's answers, so that a download's progress can be watched and
// a download or a check can be stopped while it runs.

import com.branenia.cs.ma3.common.data.ng.*;
import com.branenia.cs.ma3.common.data.ng.us.*;
import com.branenia.cs.ma3.common.data.serviceclient.*;
import com.sun.net.httpserver.HttpExchange;
import com.sun.net.httpserver.HttpServer;
import java.io.*;
import java.net.InetSocketAddress;
import java.net.URLDecoder;
import java.nio.charset.StandardCharsets;
import java.nio.file.Files;
import java.security.MessageDigest;
import java.util.*;
import java.util.zip.CRC32;
import java.util.zip.GZIPOutputStream;
import javax.crypto.Cipher;
import javax.crypto.spec.IvParameterSpec;
import javax.crypto.spec.SecretKeySpec;

public class FirmwareStandIn {
	static final byte[] KEY = { 0x3A, (byte) 0x91, 0x5C, 0x07, (byte) 0xE2, 0x48, (byte) 0xB6, 0x1F, 0x7D, 0x20, (byte) 0xC4, 0x69, (byte) 0x8E, 0x53, (byte) 0xF1, 0x0B };
	static final byte[] IV = { 0x62, 0x0D, (byte) 0xA7, 0x34, (byte) 0x9B, (byte) 0xE5, 0x18, 0x4F, (byte) 0xC0, 0x76, 0x2A, (byte) 0xD3, (byte) 0x85, 0x11, 0x5E, (byte) 0xB9 };
	static final Map<String, byte[]> parts = new HashMap<>();
	static final Map<String, byte[]> searches = new HashMap<>();
	static long nextId = 1000001;
	static int rate;

	public static void main(String[] args) throws Exception {
		File catalogue = new File(args[0]);
		rate = args.length > 2 ? Integer.parseInt(args[2]) : 0;
		for (File model : sorted(catalogue)) {
			if (new File(model, "cdas.xml").isFile()) {
				for (File cda : sorted(model)) {
					if (cda.isDirectory()) {
						searches.put(model.getName() + "/" + cda.getName(), serialize(search(model.getName(), cda)));
					}
				}
			}
		}
		ServiceSearchResult empty = new ServiceSearchResult();
		empty.aServiceSearchResultEntryList = new ArrayList<>();
		searches.put("", serialize(empty));
		HttpServer server = HttpServer.create(new InetSocketAddress("127.0.0.1", Integer.parseInt(args[1])), 0);
		server.createContext("/", exchange -> answer(exchange, catalogue));
		server.start();
		System.out.println("Stand-in serving " + catalogue + " on 127.0.0.1:" + args[1]);
	}

	// One entry: each release folder of the CDA is a script, whose content (under its id) holds the
	// distributed file info of each of its files.
	static ServiceSearchResult search(String model, File cda) throws Exception {
		ServiceSearchResultEntry entry = new ServiceSearchResultEntry();
		entry.aScriptSearchInfoList = new ScriptSearchInfoList();
		entry.aScriptSearchInfoList.aScripts = new ArrayList<>();
		entry.aServiceContent = new HashMap<>();
		for (File folder : sorted(cda)) {
			Properties release = new Properties();
			try (Reader reader = new InputStreamReader(new FileInputStream(new File(folder, "release.properties")), StandardCharsets.UTF_8)) {
				release.load(reader);
			}
			List<String> missing = Arrays.asList(release.getProperty("missing", "").split(","));
			int chunk = Integer.parseInt(release.getProperty("chunk"));
			ScriptSearchInfo script = new ScriptSearchInfo();
			script.aRequiredIdentifiers = identifiers("Model", model, "CDA", cda.getName());
			script.aRevisionIdentifiers = identifiers("Release", release.getProperty("release"), "Revision", release.getProperty("revision"), "Network", release.getProperty("network"));
			script.aDataScriptListInfo = new DataScriptListInfo();
			script.aDataScriptListInfo.aScriptId = nextId++;
			script.aDataScriptListInfo.aScriptName = folder.getName();
			script.aDataScriptListInfo.aIdentifiers = script.aRevisionIdentifiers.toArray(new DataIdentifier[0]);
			script.aDataFiles = new HashSet<>();
			ServiceCompositionInfo content = new ServiceCompositionInfo();
			content.aFiles = script.aDataFiles;
			content.aDistributedFileInfos = new HashSet<>();
			for (File plain : sorted(folder)) {
				if (plain.getName().equals("release.properties")) {
					continue;
				}
				long id = nextId++;
				byte[] encrypted = encrypt(gzip(Files.readAllBytes(plain.toPath())));
				DistributedFileInfo info = new DistributedFileInfo();
				info.aFileContentInfoId = id;
				info.aLength = encrypted.length;
				info.aChecksum = crc(encrypted, 0, encrypted.length);
				info.aChunkSize = chunk;
				info.aFileParts = new ArrayList<>();
				String text = Long.toString(id);
				String path = "common/1/file/" + text.substring(text.length() - 3) + "/" + id;
				int count = (encrypted.length + chunk - 1) / chunk;
				for (int i = 0; i < count; i++) {
					int from = i * chunk, to = Math.min(encrypted.length, from + chunk);
					DistributedFilePartInfo part = new DistributedFilePartInfo();
					part.aIndex = i + 1;
					part.aLength = to - from;
					part.aChecksum = crc(encrypted, from, to - from);
					info.aFileParts.add(part);
					if (!missing.contains(plain.getName())) {
						parts.put(count == 1 ? path : path + "_" + chunk + "_" + (i + 1), Arrays.copyOfRange(encrypted, from, to));
					}
				}
				DataFile file = new DataFile();
				file.aFileId = id;
				file.aFileName = plain.getName();
				file.aFileContentInfoId = id;
				file.aFileContentLength = encrypted.length;
				script.aDataFiles.add(file);
				content.aDistributedFileInfos.add(info);
			}
			entry.aScriptSearchInfoList.aScripts.add(script);
			entry.aServiceContent.put(script.aDataScriptListInfo.aScriptId, content);
		}
		ServiceSearchResult result = new ServiceSearchResult();
		result.aServiceSearchResultEntryList = new ArrayList<>();
		result.aServiceSearchResultEntryList.add(entry);
		return result;
	}

	static Set<DataIdentifier> identifiers(String... pairs) {
		Set<DataIdentifier> identifiers = new HashSet<>();
		for (int i = 0; i < pairs.length; i += 2) {
			DataIdentifier identifier = new DataIdentifier();
			identifier.aIdentifierCategory = pairs[i];
			identifier.aIdentifierValue = pairs[i + 1];
			identifiers.add(identifier);
		}
		return identifiers;
	}

	static void answer(HttpExchange exchange, File catalogue) throws IOException {
		String path = exchange.getRequestURI().getPath();
		String type = "application/octet-stream";
		byte[] body = null;
		int status = 404;
		if (path.startsWith("/lists/") && path.endsWith(".xml")) {
			String name = path.substring(7, path.length() - 4);
			File file = name.equals("devices") ? new File(catalogue, "devices.xml") : new File(new File(catalogue, name), "cdas.xml");
			body = file.isFile() ? Files.readAllBytes(file.toPath()) : null;
			type = "text/xml; charset=utf-8";
		} else if (path.equals("/ns/search")) {
			Map<String, String> query = new HashMap<>();
			for (String pair : String.valueOf(exchange.getRequestURI().getRawQuery()).split("&")) {
				String[] parts = pair.split("=", 2);
				query.put(parts[0], parts.length > 1 ? URLDecoder.decode(parts[1], "UTF-8") : "");
			}
			body = searches.getOrDefault(query.get("model") + "/" + query.get("cda"), searches.get(""));
		} else if (path.startsWith("/ns/") && path.endsWith(".bin")) {
			String name = path.substring(4, path.length() - 4);
			int cut = name.lastIndexOf('_');
			if (cut < 0 || !md5(name.substring(0, cut)).equals(name.substring(cut + 1))) {
				status = 403;
			} else {
				body = parts.get(name.substring(0, cut));
			}
		}
		exchange.getResponseHeaders().set("Content-Type", type);
		if (body == null) {
			exchange.sendResponseHeaders(status, -1);
		} else {
			exchange.sendResponseHeaders(200, body.length);
			try (OutputStream out = exchange.getResponseBody()) {
				for (int from = 0; from < body.length; from += 1024) {
					out.write(body, from, Math.min(1024, body.length - from));
					if (rate > 0 && path.startsWith("/ns/")) {
						out.flush();
						sleep(1000 / rate);
					}
				}
			} catch (IOException closed) {
				// The program cancelled the download.
			}
		}
		exchange.close();
	}

	static void sleep(int millis) {
		try {
			Thread.sleep(millis);
		} catch (InterruptedException e) {
			Thread.currentThread().interrupt();
		}
	}

	static File[] sorted(File folder) {
		File[] files = folder.listFiles();
		Arrays.sort(files);
		return files;
	}

	static byte[] serialize(Object value) throws IOException {
		ByteArrayOutputStream bytes = new ByteArrayOutputStream();
		try (ObjectOutputStream out = new ObjectOutputStream(bytes)) {
			out.writeObject(value);
		}
		return bytes.toByteArray();
	}

	static byte[] gzip(byte[] plain) throws IOException {
		ByteArrayOutputStream bytes = new ByteArrayOutputStream();
		try (GZIPOutputStream out = new GZIPOutputStream(bytes)) {
			out.write(plain);
		}
		return bytes.toByteArray();
	}

	static byte[] encrypt(byte[] data) throws Exception {
		Cipher cipher = Cipher.getInstance("AES/CBC/PKCS5Padding");
		cipher.init(Cipher.ENCRYPT_MODE, new SecretKeySpec(KEY, "AES"), new IvParameterSpec(IV));
		return cipher.doFinal(data);
	}

	static long crc(byte[] data, int from, int length) {
		CRC32 crc = new CRC32();
		crc.update(data, from, length);
		return crc.getValue();
	}

	static String md5(String path) throws IOException {
		try {
			StringBuilder hex = new StringBuilder();
			for (byte b : MessageDigest.getInstance("MD5").digest(path.getBytes(StandardCharsets.UTF_8))) {
				hex.append(String.format("%02x", b));
			}
			return hex.toString();
		} catch (java.security.NoSuchAlgorithmException e) {
			throw new IOException(e);
		}
	}
}
